/*
 * Fires volleys of pooled bullets from the car while isFiring is set. GetParamBullet turns
 * GameManager's speed and damage levels into a fire delay, a base bullet count with a chance of
 * one more, and a base damage with a chance of +1. It runs in Start and again after each upgrade.
 * Each volley picks its bullet count, places the bullets at symmetric X offsets and records the
 * time it fired.
 */
using UnityEngine;

public class Gun : Singleton<Gun> {
    [HideInInspector]
    public bool isFiring = false;
    [HideInInspector]
    public float delayFiring;

    int numberBullet;
    int numberBulletDefault;
    [HideInInspector]
    public float percenNumberBulletNext;

    [HideInInspector]
    public int percentDamage;
    [HideInInspector]
    public int damageDefault;

    /// <summary>
    /// Starts at -10, so the first check after firing begins already exceeds any delay and a volley
    /// goes out at once.
    /// </summary>
    float timeCurrent = -10;

    void Start()
    {
        GetParamBullet();
    }
	
	// Update is called once per frame
	void Update () {
        if (isFiring && (Time.timeSinceLevelLoad - timeCurrent) > delayFiring)
        {
            Firing();
        }
	}

    void Firing()
    {
        GetNumberBullet();
        // The offsets are spread evenly around the centre; any count above 5 falls to the default
        // pattern of five bullets.
        switch (numberBullet)
        {
            case 1:
                GetGeneratorBullet(new Vector3(0,0,0));
                break;
            case 2:
                GetGeneratorBullet(new Vector3(0.1f, 0, 0));
                GetGeneratorBullet(new Vector3(-0.1f, 0, 0));
                break;
            case 3:
                GetGeneratorBullet(new Vector3(0, 0, 0));
                GetGeneratorBullet(new Vector3(0.2f, 0, 0));
                GetGeneratorBullet(new Vector3(-0.2f, 0, 0));
                break;
            case 4:
                GetGeneratorBullet(new Vector3(0.1f, 0, 0));
                GetGeneratorBullet(new Vector3(-0.1f, 0, 0));
                GetGeneratorBullet(new Vector3(0.3f, 0, 0));
                GetGeneratorBullet(new Vector3(-0.3f, 0, 0));
                break;
            case 5:
                GetGeneratorBullet(new Vector3(0, 0, 0));
                GetGeneratorBullet(new Vector3(0.2f, 0, 0));
                GetGeneratorBullet(new Vector3(-0.2f, 0, 0));
                GetGeneratorBullet(new Vector3(0.4f, 0, 0));
                GetGeneratorBullet(new Vector3(-0.4f, 0, 0));
                break;
            default:
                GetGeneratorBullet(new Vector3(0, 0, 0));
                GetGeneratorBullet(new Vector3(0.2f, 0, 0));
                GetGeneratorBullet(new Vector3(-0.2f, 0, 0));
                GetGeneratorBullet(new Vector3(0.4f, 0, 0));
                GetGeneratorBullet(new Vector3(-0.4f, 0, 0));
                break;
        }
        timeCurrent = Time.timeSinceLevelLoad;
    }
    public void GetGeneratorBullet(Vector3 PointChangeX)
    {
        Bullet bullet = ObjectPools.Instance.GetPooledObject(0, transform.position, Quaternion.identity).GetComponent<Bullet>();
        bullet.theSpriteRenderer.sprite = PlayerController.Instance.spriteBullet;
        bullet.pointChangeX = PointChangeX;
        bullet.GetPositionChange();
        // Random.Range(1, 101) gives 1 to 100, so a bullet gets +1 damage in percentDamage cases
        // out of 100; at paramDamage 130 that is damage 2 thirty times in a hundred, otherwise 1.
        int p = Random.Range(1, 101);
        if (p > percentDamage)
        {
            bullet.damage = damageDefault;
        }
        if (p <= percentDamage)
        {
            bullet.damage = (damageDefault + 1);
        }   

    }
    public void GetParamBullet()
    {
        // Up to 20, speed only shortens the delay, so 2 gives 0.5 s. Above 20 the delay stays at
        // 0.1 s and speed adds bullets: 30 gives a base of 1 with a 0.5 chance of 2, and 50 gives
        // 2 with a 0.5 chance of 3.
        if (GameManager.Instance.paramSpeed <= 20)
        {
            delayFiring = 1f / GameManager.Instance.paramSpeed;
            numberBulletDefault = 1;
            percenNumberBulletNext = 0;
        }
        else if(GameManager.Instance.paramSpeed > 20)
        {
            delayFiring = 1f / 10;
            numberBulletDefault = GameManager.Instance.paramSpeed / 20;
            percenNumberBulletNext = ((GameManager.Instance.paramSpeed / 20f) - numberBulletDefault);
        }

        percentDamage = GameManager.Instance.paramDamage % 100;
        damageDefault = GameManager.Instance.paramDamage / 100;
    }

    void GetNumberBullet()
    {
        // With percenNumberBulletNext at 0, p is always above 0, so the base count is used.
        int p = Random.Range(1, 101);
        if (p > (percenNumberBulletNext * 100f))
        {
            numberBullet = numberBulletDefault;
        }
        else if (p <= (percenNumberBulletNext * 100f))
        {
            numberBullet = numberBulletDefault + 1;
        }           
    }
}
