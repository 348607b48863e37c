/*
 * Runs the game's session flow and its saved progress. Awake restores the chosen car, upgrade
 * levels and prices, coins, best score and gift cooldown from PlayerPrefs. UI buttons then call
 * the public methods to move between the menu, play, level-complete, game-over and shop panels.
 * The score rises through the OnSetScore event, and every coin change or upgrade purchase made
 * here is saved at once. Speed and damage levels reach Gun through GetParamBullet. All rewarded
 * videos share one AdsManager callback, and two flags set before each video tell apart what it
 * rewards.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using EventFramework;
using UnityEngine.UI;
using System;

/// <summary>
/// Gun.Start reads paramSpeed and paramDamage from this instance, so they must be loaded in Awake,
/// which Unity runs before any Start in the scene.
/// </summary>
public class GameManager : Singleton<GameManager> {

    [SerializeField]
    GameObject[] carPrefabs;
    [SerializeField]
    Transform pointCarStart;

    PlayerController car;

    [HideInInspector]
    public GameState gameState;

    [SerializeField]
    GameObject panelGameMenu;
    [SerializeField]
    GameObject sliderGameLevel;
    int score;
    [SerializeField]
    Text textScore;
    int bestScore;
    [SerializeField]
    Text textBestScoreMenu;
    int coin;
    [SerializeField]
    Text textCoin;
    [SerializeField]
    GameObject imageCoin;
    [SerializeField]
    GameObject buttonShop;
    /// <summary>
    /// Each of these two flags is set just before a rewarded video is shown, so OnRewardBasedVideo
    /// knows whether to revive the run or give coins; each is cleared once handled.
    /// </summary>
    bool isVideoReward_ContinueGame;
    bool isVideoReward_DonateCoin;
    [SerializeField]
    GameObject imageButtonMenu;


    [Header("GameShop")]
    [SerializeField]
    GameObject panelShop;
    [SerializeField]
    GameObject buttonPlay;
    [SerializeField]
    GameObject buttonBuyCoin;
    [SerializeField]
    GameObject buttonBuyInApp;
    [SerializeField]
    Text textNotification;

    /// <summary>
    /// Shared by GameContinue and ContinueGame_Over; an interstitial is shown when the count is
    /// even, so the 1st, 3rd, 5th call shows one and the 2nd, 4th does not.
    /// </summary>
    int indexShowAds = 0;

    [Header("GameComPlete")]
    [SerializeField]
    GameObject panelComplete;
    [SerializeField]
    Text textScoreComplete;
    [SerializeField]
    Text textLevelComplete;

    [Header("GameOver")]
    [SerializeField]
    GameObject panelGameOver;
    [SerializeField]
    Text textPercentScoreOver;
    [SerializeField]
    Text textScoreOver;
    [SerializeField]
    Text textBestScoreOver;
    float numberScoreOver;

    /// <summary>
    /// Game overs so far in this session; the rate prompt is considered only when this is 3, that
    /// is, on the fourth game over.
    /// </summary>
    int numberGameOver = 0;

    [Header("HightScore")]
    [SerializeField]
    GameObject panelBestScore;
    [SerializeField]
    Text textBestScore_BestScore;

    [Header("Upgrade")]
    [SerializeField]
    GameObject Upgrade;
    [SerializeField]
    GameObject imageUpgradeSpeed;
    bool isClickUpgradeSpeed = false;

    [SerializeField]
    GameObject imageUpgradeDamage;
    bool isClickUpgradeDamage = false;

    /// <summary>
    /// Speed level, 2 by default and +1 per upgrade; Gun turns it into a fire delay and a bullet
    /// count.
    /// </summary>
    [HideInInspector]
    public int paramSpeed;
    /// <summary>
    /// Damage level in percent, 100 by default and +10 per upgrade; Gun splits it into base damage
    /// (value / 100) and a chance of +1 damage (value % 100).
    /// </summary>
    [HideInInspector]
    public int paramDamage;

    [SerializeField]
    Text textParamUpgradeSpeed;
    [SerializeField]
    Text textParamUpgradeDamage;

    /// <summary>
    /// Price of the next upgrade of each kind; starts at 2 and rises by 2 after every purchase.
    /// </summary>
    int coinUpgraeSpeed;
    int coinUpgradeDamage;
    [SerializeField]
    Text textCoinUpgradeSpeed;
    [SerializeField]
    Text textCoinUpgradeDamage;

    /// <summary>
    /// PlayerPrefs keys; renaming one leaves the value saved under the old key unread.
    /// </summary>
    string strImageSelecter = "ImageSelecter";
    string strBestScore = "BestScore";
    string strCoin = "Coin";
    string strParamSpeed = "ParamSpeed";
    string strParamDamage = "ParamDamage";
    string strCoinUpgradeSpeed = "CoinUpgradeSpeed";
    string strCoinUpgradeDamage = "CoinUpgradeDamage";

    [Header("OtherApp")]
    [SerializeField]
    GameObject ButtonOtherApp;
    [SerializeField]
    GameObject GeneratorOtherApp;
    [SerializeField]
    GameObject ScrowviewOtherApp;
    bool isDisplayOtherApp = false;

    [Header("Hop qua + xem video")]
    long mTimeStart;
    [SerializeField]
    Transform positionGeneratorCoinHopQua;
    [SerializeField]
    int numberCoinHopQua;
    [SerializeField]
    Text textTimeReward;

    bool isReward = false;
    [SerializeField]
    GameObject buttonReward;
    [SerializeField]
    GameObject imageRewardHide;

    [SerializeField]
    Transform positionGeneratorCoinBaseVideo;
    [SerializeField]
    int numberCoinBaseVideo;


    [Header("PanelRateGame")]
    [SerializeField]
    GameObject panelRate;
    [HideInInspector]
    public bool isPanelRate = false;
    [SerializeField]
    Text textRate;
    /// <summary>
    /// PlayerPrefs key for the day of the month on which the rate panel was last shown.
    /// </summary>
    string DateRate = "DATERATE";
    [HideInInspector]
    public string Rated = "RATED";

    [SerializeField]
    GameObject objectCoin;

    [SerializeField]
    GameObject panelHand;
    /// <summary>
    /// PlayerPrefs flag that stays 0 until the first tap on the speed-upgrade image; while it is 0
    /// the hand hint shows and ContinueGame_Over is blocked.
    /// </summary>
    string strHand= "Hand";


    [SerializeField]
    GameObject quad1;
    [SerializeField]
    GameObject quad2;

    void Awake()
    {
        // Check screen
        Camera.main.orthographicSize = BackGround.Instance.getSizeCamera();
        // Half the background's world width, found as sprite width / 2 × X scale. A 10-unit sprite
        // at scale 1 gives 5, so the quads go to -6.2 and 6.2, just outside each side edge.
        float x = BackGround.Instance.theSpriteRenderer.sprite.bounds.size.x / 2 * BackGround.Instance.transform.localScale.x;
        float changeX1 = -x - 1.2f;
        float changeX2 = x + 1.2f;
        quad1.transform.position = new Vector3(changeX1, quad1.transform.position.y, quad1.transform.position.z);
        quad2.transform.position = new Vector3(changeX2, quad2.transform.position.y, quad2.transform.position.z);
        // Khởi tạo ảnh oto
        int indexImageSelecter = PlayerPrefs.GetInt(strImageSelecter, 0);
        // The spawned car is not kept in a field; later code reaches it through
        // PlayerController.Instance.
        Instantiate(carPrefabs[indexImageSelecter], pointCarStart.transform.position, Quaternion.identity);
        // ParamSpeed
        paramSpeed = PlayerPrefs.GetInt(strParamSpeed, 2);
        // ParamDamage
        paramDamage = PlayerPrefs.GetInt(strParamDamage, 100);
        // Hiển thị text ParamUpgradeSpeed
        textParamUpgradeSpeed.text = paramSpeed.ToString() + " bps";
        // Hiển thị text ParamUpgradeDamage
        textParamUpgradeDamage.text = paramDamage.ToString() + "%";
        // Both upgrade prices default to 2 coins before any purchase.
        coinUpgraeSpeed = PlayerPrefs.GetInt(strCoinUpgradeSpeed, 2);
        textCoinUpgradeSpeed.text = coinUpgraeSpeed.ToString();
        coinUpgradeDamage = PlayerPrefs.GetInt(strCoinUpgradeDamage, 2);
        textCoinUpgradeDamage.text = coinUpgradeDamage.ToString();
        // get coin
        coin = PlayerPrefs.GetInt(strCoin, 0);
        textCoin.text = coin.ToString();
        // get score
        bestScore = PlayerPrefs.GetInt(strBestScore, 0);
        textBestScoreMenu.text = "Best Score: " + bestScore.ToString();

        // hop qua
        if (PlayerPrefs.HasKey("TimeStartReward"))
            mTimeStart = Int64.Parse(PlayerPrefs.GetString("TimeStartReward"));
        else mTimeStart = 0;
    }
    // Use this for initialization
    void Start () {
        // Within this class only StarGame, GameContinue and the revive path of OnRewardBasedVideo
        // change the state after this; GameOver and GameComplete leave it as it is.
        gameState = GameState.Start;
        // Hiển thị điểm
        score = 0;
        textScore.text = score.ToString();
        // Event add score
        this.RegisterListener(EventID.OnSetScore, (param) => OnScore());
        // Event Click Video Reward Continue Game
        AdsManager.OnRewardBasedVideo = OnRewardBasedVideo;
        // Hiển thị chỗ mua oto bị mờ đi khi không đủ coin
        ActivateThong_Bao();

	}
	

	/// <summary>
	/// Each frame this drives the gift button from the stored cooldown end; the gameState switch
	/// takes no action in any state.
	/// </summary>
	void Update () {
        switch (gameState)
        {
            case GameState.Start:
                break;
            case GameState.Play:
                break;
            case GameState.GameComplete:
                break;
            case GameState.GameOver:
                break;
        }
        DateTime time = DateTime.Now;
        long mTimeCurrent = time.Ticks;
        // Remaining cooldown in ticks of 100 ns, positive while waiting. A 30-minute wait shows
        // 30:00 and counts down; at zero or below, isReward clears and the gift button comes back.
        long mTimeDistance = mTimeStart - mTimeCurrent;
        if (mTimeDistance > 0)
        {
            TimeSpan mTimeSpan = new TimeSpan(mTimeDistance);
            textTimeReward.text = mTimeSpan.Minutes.ToString("00") + ":" + mTimeSpan.Seconds.ToString("00");
            isReward = true;
            imageRewardHide.SetActive(true);
            buttonReward.SetActive(false);
        }
        if (mTimeDistance <= 0)
        {
            isReward = false;
            imageRewardHide.SetActive(false);
            buttonReward.SetActive(true);
        }

    }

    /// <summary>
    /// Adds numb to the balance, refreshes the label and saves at once; a negative numb lowers the
    /// balance.
    /// </summary>
    public void OnCoin(int numb)
    {
        coin += numb;
        textCoin.text = coin.ToString();
        PlayerPrefs.SetInt(strCoin, coin);
    }
    /// <summary>
    /// Reached through the OnSetScore listener registered in Start; each event adds one point, and
    /// the event parameter is ignored.
    /// </summary>
    void OnScore()
    {
        score++;
        textScore.text = score.ToString();
    }
    /// <summary>
    /// Leaves the menu for play: it sets the state to Play, closes any open upgrade image and hides
    /// the menu and upgrade panels, then shows the level slider and score.
    /// </summary>
    public void StarGame()
    {
        // Audio Play
        AudioManager.Instance.Play("ClickButton");
        gameState = GameState.Play;
        // Phát ra tín hiệu raonomr level
        ObjectGenerator.Instance.indexItemPool = UnityEngine.Random.Range(5, 10);
        // Nếu image thì tắt
        HideImageUpgrade();
        panelGameMenu.SetActive(false);
        imageButtonMenu.SetActive(false);
        Upgrade.SetActive(false);
        sliderGameLevel.SetActive(true);
        textScore.gameObject.SetActive(true);
    }
    /// <summary>
    /// Shows the level-complete panel with this run's score and the LevelController level, and
    /// brings back the upgrade panel and menu button.
    /// </summary>
    public void GameComplete()
    {
        panelComplete.SetActive(true);
        Upgrade.SetActive(true);
        imageButtonMenu.SetActive(true);
        textScore.gameObject.SetActive(false);
        textScoreComplete.text = score.ToString();
        textLevelComplete.text = "Level " + LevelController.Instance.level + " Clear";
    }
    /// <summary>
    /// Goes on to the next level after a completion and keeps the score.
    /// LevelController.ContinueGame resets the level, and ContinueGame refreshes the menu text,
    /// shop badge, background and leftover effects.
    /// </summary>
    public void GameContinue()
    {
        AudioManager.Instance.Play("ClickButton");
        gameState = GameState.Play;
        if (indexShowAds % 2 == 0)
        {
            AdsManager.Instance.ShowInterstitialAds();
        }
        indexShowAds++;
        // Phát ra tín hiệu raonomr level
        ObjectGenerator.Instance.indexItemPool = UnityEngine.Random.Range(5, 10);
        imageButtonMenu.SetActive(false);
        HideImageUpgrade();
        panelComplete.SetActive(false);
        Upgrade.SetActive(false);
        textScore.gameObject.SetActive(true);
        // Reset
        LevelController.Instance.ContinueGame();
        ContinueGame();
    }
    /// <summary>
    /// Starts the revive video from the game-over screen; the revive itself happens in
    /// OnRewardBasedVideo when AdsManager calls back.
    /// </summary>
    public void ShowRewardVideoPlayOver()
    {
        AudioManager.Instance.Play("ClickButton");
        isVideoReward_ContinueGame = true;
        AdsManager.Instance.ShowRewardedVideo();
        panelHand.SetActive(false);
    }
    /// <summary>
    /// Shows the game-over panel with the level percent and score, may show the rate prompt, merges
    /// and saves the best score, and shows the hand hint until the speed-upgrade image has been
    /// tapped.
    /// </summary>
    public void GameOver()
    {
        AdsManager.Instance.HideBanner();
        bool isPanelGameOver = false;
        if (numberGameOver == 3)
        {
            // Only the day of the month is stored, as a float, and compared; the prompt appears
            // when no day is saved or today's day number differs from the saved one.
            if (!PlayerPrefs.HasKey(DateRate) || DateTime.Now.Day != PlayerPrefs.GetFloat(DateRate))
            {
                PlayerPrefs.SetFloat(DateRate, DateTime.Now.Day);
                panelRate.SetActive(true);
                textRate.text = "If you like this game, please rate us on Google Play!";
                // Records that the rate panel took this game over, which skips the best-score
                // celebration below.
                isPanelGameOver = true;
            }
        }

        panelGameOver.SetActive(true);
        Upgrade.SetActive(true);
        numberGameOver++;
        GeneratorOtherApps();
        textPercentScoreOver.text = ((int)(LevelController.Instance.GetPercentLevelOver())).ToString() + "%";
        textScoreOver.text = score.ToString();
        bool isBestScore = false;
        // The best-score line is hidden while no best score has been recorded; this check runs
        // before this run's score is merged in.
        if(bestScore != 0)
        {
            isBestScore = true;
        }
        textBestScoreOver.gameObject.SetActive(isBestScore);
        if (score > bestScore)
        {
            bestScore = score;
            // The celebration also needs a best score already saved, so the first run that scores
            // above 0 saves its score without it; the SetInt below then creates the key.
            if (!isPanelGameOver && PlayerPrefs.HasKey(strBestScore))
            {
                AudioManager.Instance.Play("BestScore");
                ObjectPools.Instance.GetPooledObject(12, new Vector3(0, 0, 0), Quaternion.Euler(new Vector3(-90, 0, 0)));
                BestScore();
                Upgrade.SetActive(false);
            }
        }
        PlayerPrefs.SetInt(strBestScore, bestScore);
        textBestScoreOver.text = "BestScore: " + bestScore.ToString();

        // Until the Hand flag is set, this hint appears on every game over.
        int checkHand = PlayerPrefs.GetInt(strHand, 0);
        if (checkHand == 0)
        {
            panelHand.SetActive(true);
        }

    }

    /// <summary>
    /// Returns from game over to the main menu with a full reset, but returns at once while the
    /// Hand flag is still 0.
    /// </summary>
    public void ContinueGame_Over()
    {
        int checkHand = PlayerPrefs.GetInt(strHand, 0);
        if (checkHand == 0)
        {
            return;
        }
        AudioManager.Instance.Play("ClickButton");
        if (indexShowAds % 2 == 0)
        {
            AdsManager.Instance.ShowInterstitialAds();
        }
        indexShowAds++;
        AdsManager.Instance.ShowBanner();
        HideImageUpgrade();
        // Reset
        ResetGame();
        panelGameOver.SetActive(false);
        panelGameMenu.SetActive(true);
        sliderGameLevel.SetActive(false);
        imageButtonMenu.SetActive(true);
        Upgrade.SetActive(true);
        textScore.gameObject.SetActive(false);
        ContinueGame();
    }
    /// <summary>
    /// Shows the best-score panel and submits the new best score to the leaderboard given by
    /// Config.LEADER_ID.
    /// </summary>
    void BestScore()
    {
        panelBestScore.SetActive(true);
        textBestScore_BestScore.text = bestScore.ToString();
        GameHelper.SumitScore(bestScore, Config.LEADER_ID);
    }
    public void ShareFacebook()
    {
        // Audio Play
        AudioManager.Instance.Play("ClickButton");
        StartCoroutine("CallShareImg");
    }
    /// <summary>
    /// Yields on WaitForEndOfFrame, so the share call runs only after the current frame has
    /// finished rendering.
    /// </summary>
    IEnumerator CallShareImg()
    {
        yield return new WaitForEndOfFrame();
        GameHelper.ShareFBImage(Config.LINK_APP, Config.NAME_APP);
    }
    public void HidePanelBestScore()
    {
        AudioManager.Instance.Play("ClickButton");
        panelBestScore.SetActive(false);
        Upgrade.SetActive(true);
    }
    /// <summary>
    /// Opens the app page and saves Rated = 1; the key name is a public field, so other code can
    /// read the same flag.
    /// </summary>
    public void Rate_GameOver()
    {
        AudioManager.Instance.Play("clickButton");
        GameHelper.OpenUrl(Config.LINK_APP);
        panelRate.SetActive(false);
        PlayerPrefs.SetInt(Rated, 1);
    }
    public void CancelRate_GameOver()
    {
        AudioManager.Instance.Play("ClickButton");
        panelRate.SetActive(false);
    }

    #region Village ( Upgrade)
    /// <summary>
    /// Toggles the speed-upgrade image; the first tap ever also sets the Hand flag and hides the
    /// hint, which lets ContinueGame_Over work.
    /// </summary>
    public void ClickButtonImageUpgradeSpeed()
    {
        int checkHand = PlayerPrefs.GetInt(strHand, 0);
        if (checkHand == 0)
        {
            PlayerPrefs.SetInt(strHand, 1);
            panelHand.SetActive(false);
        }
        AudioManager.Instance.Play("ClickButton");
        this.isClickUpgradeSpeed = !this.isClickUpgradeSpeed;
        imageUpgradeSpeed.SetActive(isClickUpgradeSpeed);
    }
    public void ClickButtonImageUpgradeDamage()
    {
        AudioManager.Instance.Play("ClickButton");
        this.isClickUpgradeDamage = !this.isClickUpgradeDamage;
        imageUpgradeDamage.SetActive(isClickUpgradeDamage);
    }
    /// <summary>
    /// Closes any open upgrade image. A flag is flipped only when its image was active, which
    /// returns it to false and keeps flag and visibility in step for the next toggle.
    /// </summary>
    public void HideImageUpgrade()
    {
        // Nếu image upgrades active thì ẩn
        if (imageUpgradeSpeed.activeInHierarchy)
        {
            this.isClickUpgradeSpeed = !this.isClickUpgradeSpeed;
            imageUpgradeSpeed.SetActive(false);
        }
        if (imageUpgradeDamage.activeInHierarchy)
        {
            this.isClickUpgradeDamage = !this.isClickUpgradeDamage;
            imageUpgradeDamage.SetActive(false);
        }
    }
    /// <summary>
    /// Does nothing without enough coins. Otherwise it pays the price, raises the price by 2 and
    /// adds 1 to paramSpeed, saves all three and has Gun recompute. Example: with 5 coins, price 2
    /// and speed 2, this leaves 3 coins, price 4 and speed 3, a shot every 1/3 s.
    /// </summary>
    public void UpgradeSpeed()
    {
        if(coin < coinUpgraeSpeed)
        {
            return;
        }
        AudioManager.Instance.Play("ClickButton");
        // Update coin
        coin = coin - coinUpgraeSpeed;
        textCoin.text = coin.ToString();
        // Update Price
        coinUpgraeSpeed += 2;
        textCoinUpgradeSpeed.text = coinUpgraeSpeed.ToString();
        // Update Param Speed
        paramSpeed ++;
        textParamUpgradeSpeed.text = paramSpeed.ToString() + " bps";
        // Save
        PlayerPrefs.SetInt(strCoin, coin);
        PlayerPrefs.SetInt(strCoinUpgradeSpeed, coinUpgraeSpeed);
        PlayerPrefs.SetInt(strParamSpeed, paramSpeed);
        // Reset Gun
        Gun.Instance.GetParamBullet();
    }
    /// <summary>
    /// Follows the same pattern as UpgradeSpeed, with +10 damage per purchase: 100 becomes 110,
    /// which Gun reads as base damage 1 with a 10% chance of 2.
    /// </summary>
    public void UpgradeDamage()
    {
        if (coin < coinUpgradeDamage)
        {
            return;
        }
        AudioManager.Instance.Play("ClickButton");
        // Update coin
        coin -= coinUpgradeDamage;
        textCoin.text = coin.ToString();
        // Update Price
        coinUpgradeDamage += 2;
        textCoinUpgradeDamage.text = coinUpgradeDamage.ToString();
        // Update Param Damage
        paramDamage += 10;
        textParamUpgradeDamage.text = paramDamage.ToString() + "%";
        // Save
        PlayerPrefs.SetInt(strCoin, coin);
        PlayerPrefs.SetInt(strCoinUpgradeDamage, coinUpgradeDamage);
        PlayerPrefs.SetInt(strParamDamage, paramDamage);
        // Reset Gun
        Gun.Instance.GetParamBullet();
    }

    #endregion

    #region Village (Shop)
    public void ShowShop()
    {
        AudioManager.Instance.Play("ClickButton");
        panelShop.SetActive(true);
        Upgrade.SetActive(false);
    }
    public void CancelShop()
    {
        AudioManager.Instance.Play("ClickButton");
        panelShop.SetActive(false);
        Upgrade.SetActive(true);
    }
    /// <summary>
    /// Replaces the current car: it destroys the PlayerController object, spawns the car chosen in
    /// Scrollview at the start point and lets Scrollview save that choice.
    /// </summary>
    public void SelectCar_Play()
    {
        AudioManager.Instance.Play("ClickButton");
        Destroy(PlayerController.Instance.gameObject);
        Instantiate(Scrollview.Instance.carSelecter, pointCarStart.transform.position, Quaternion.identity);
        panelShop.SetActive(false);
        Scrollview.Instance.SetPlayerPrefsImage();
    }

    /// <summary>
    /// Switches the shop buttons for the shown car. An unlocked car gets only Play; a locked car
    /// gets the coin and in-app buttons, labelled with its coinBuy and coinInApp prices.
    /// </summary>
    public void GetButtonPlay_Buy(ImageCar imageCar)
    {
        if (!imageCar.isBlock)
        {
            buttonPlay.SetActive(true);
            buttonBuyCoin.SetActive(false);
            buttonBuyInApp.SetActive(false);
        }
        else if (imageCar.isBlock)
        {
            buttonPlay.SetActive(false);

            buttonBuyCoin.SetActive(true);
            buttonBuyCoin.GetComponentInChildren<Text>().text = imageCar.car.coinBuy.ToString();

            buttonBuyInApp.SetActive(true);
            buttonBuyInApp.GetComponentInChildren<Text>().text = "$" + imageCar.car.coinInApp.ToString();
        }
    }

    /// <summary>
    /// Buys the shown car with coins. The price is checked, deducted and the balance saved; then
    /// the car's key is set to 1, which ImageCar.Awake reads on later loads, and the buttons switch
    /// to Play.
    /// </summary>
    public void BuyCoin()
    {
        if (coin < Scrollview.Instance.carSelecter.coinBuy)
        {
            return;
        }
        AudioManager.Instance.Play("ClickButton");
        // Update coin
        coin = coin - (int)Scrollview.Instance.carSelecter.coinBuy;
        textCoin.text = coin.ToString();
        PlayerPrefs.SetInt(strCoin, coin);
        // Mở khóa oto
        PlayerPrefs.SetInt(Scrollview.Instance.imageCar.strImageCar, 1);
        Scrollview.Instance.imageCar.isBlock = false;
        // Active button play
        GetButtonPlay_Buy(Scrollview.Instance.imageCar);
    }

    public void BuyInApp()
    {
        AudioManager.Instance.Play("ClickButton");
        // In App
        IAPManager.Instance.BuyInApp(Scrollview.Instance.imageCar.strImageCar);
    }
    public void AfterBuySungInAppComplete(string nameCar)
    {
        // Unlocks only when the bought name equals the key of the car now shown in Scrollview,
        // compared ordinally, so the match is exact and case-sensitive.
        if (string.Equals(nameCar, Scrollview.Instance.imageCar.strImageCar, StringComparison.Ordinal))
        {
            // Mở khóa oto
            Scrollview.Instance.imageCar.isBlock = false;
            // Active button play
            GetButtonPlay_Buy(Scrollview.Instance.imageCar);
        }
    }

    public void AfterBuyCarFailed(string str)
    {
        textNotification.gameObject.SetActive(true);
        textNotification.text = str;
    }
    #endregion

    #region Other App
    /// <summary>
    /// Builds the other-apps list once per GameManager lifetime. The flag is set before the list is
    /// read, so later game overs return at once, even if the list was empty the first time.
    /// </summary>
    public void GeneratorOtherApps()
    {
        if (isDisplayOtherApp == true)
        {
            return;
        }
        isDisplayOtherApp = true;
        if (OtherApp.Instance.listApp.Count > 0)
        {
            ScrowviewOtherApp.SetActive(true);
        }
        // One button per entry, placed under GeneratorOtherApp, given the app's link and image and
        // labelled with its name.
        for (int i = 0; i < OtherApp.Instance.listApp.Count; i++)
        {
            ModelApp app = OtherApp.Instance.listApp[i];
            GameObject button = Instantiate(
                 ButtonOtherApp,
                 GeneratorOtherApp.transform
             );
            button.GetComponent<ButtonGameOtherApp>().SetParam(app.link, app.img);
            button.GetComponentInChildren<Text>().text = OtherApp.Instance.listApp[i].name;

        }
    }
    #endregion

    #region Video Reward + Reward

    /// <summary>
    /// Spawns n coin images under theTranform, one every 0.2 s, each aimed at the coin icon, so 10
    /// coins take 2 s; the coin balance is not changed here.
    /// </summary>
    IEnumerator GeneratorImageCoin(int n, Transform theTranform)
    {
        for (int i = 0; i < n; i++)
        {
            yield return new WaitForSeconds(0.2f);
            GameObject newObjectCoin = Instantiate(
                objectCoin,
                theTranform
                );
            newObjectCoin.GetComponent<ImageCoin>().target = imageCoin;

        }

    }
    /// <summary>
    /// Claims the gift only while no cooldown runs. It sets a cooldown of 18,000,000,000 ticks
    /// (1,800 s, 30 minutes), saves the end time as a string because PlayerPrefs has no long
    /// setter, and spawns the gift coins.
    /// </summary>
    public void Reward()
    {
        if (!isReward)
        {
            AudioManager.Instance.Play("ClickButton");
            textCoin.text = coin.ToString();
            imageRewardHide.SetActive(true);
            buttonReward.SetActive(false);
            mTimeStart = DateTime.Now.Ticks + 18000000000L;
            PlayerPrefs.SetString("TimeStartReward", mTimeStart.ToString());
            StartCoroutine(GeneratorImageCoin(numberCoinHopQua, positionGeneratorCoinHopQua));
        }
    }
    public void ShowRewardBasedVideo()
    {
        AudioManager.Instance.Play("ClickButton");
        isVideoReward_DonateCoin = true;
        AdsManager.Instance.ShowRewardedVideo();
    }

    /// <summary>
    /// One callback serves every finished rewarded video. The flag set by the button that started
    /// the video picks coins or revive, and each flag is cleared after use so a later video is not
    /// read the same way.
    /// </summary>
    private void OnRewardBasedVideo()
    {
        if (isVideoReward_DonateCoin)
        {
            // Tặn coin
            StartCoroutine(GeneratorImageCoin(numberCoinBaseVideo, positionGeneratorCoinBaseVideo));
            isVideoReward_DonateCoin = false;
        }

        if (isVideoReward_ContinueGame)
        {
            gameState = GameState.Play;
            panelGameOver.SetActive(false);
            // Hồi sinh
            ObjectGenerator.Instance.ContinueGame_VideoReward();
            isVideoReward_ContinueGame = false;
        }
    }
    #endregion

    #region Continue Game + Reward
    /// <summary>
    /// Shared by GameContinue and ContinueGame_Over before the next run: it closes upgrade images,
    /// refreshes the menu best score and shop badge, switches the background and clears coins,
    /// labels and effects left over.
    /// </summary>
    void ContinueGame() {
        // Nếu image thì tắt
        HideImageUpgrade();
        // Sửa Best Score bên menu
        textBestScoreMenu.text = "Best Score: " + bestScore.ToString();
        // Display Thonng báo
        ActivateThong_Bao();
        // Tắt mở background
        BackGround.Instance.GetBackGround();
        // Tắt sprit và hiệu ứng
        DecactivateTextImageCoin_ObjectCoin_Effect();

    }
    /// <summary>
    /// Zeroes the score and has LevelController, PlayerController and ObjectGenerator reset their
    /// own state; in this class only ContinueGame_Over calls it.
    /// </summary>
    void ResetGame()
    {
        // Cập nhật điểm về 0
        score = 0;
        textScore.text = score.ToString();
        // Cập nhật rodations
        LevelController.Instance.GetParamLevel();
        // Tắ dán, lốp
        PlayerController.Instance.ResetParam();
        // Reset param tạo vật thể
        ObjectGenerator.Instance.ResetParam();
    }
    #endregion

    #region Thông báo + hiệu ứng
    /// <summary>
    /// True when a car other than the first has no unlock key saved and costs no more than the
    /// current coins. Prefab index i maps to key ImageCar(i+1), so index 1 is checked as ImageCar2;
    /// index 0 is skipped, matching ImageCar1 always being unlocked.
    /// </summary>
    bool CheckActivateThong_Bao()
    {
        for (int i = 1; i < carPrefabs.Length; i ++)
        {
            if (!PlayerPrefs.HasKey("ImageCar" + (i + 1)) && carPrefabs[i].GetComponent<PlayerController>().coinBuy <= coin)
            {
                return true;
            }
        }
        return false;
        
    }
    void ActivateThong_Bao()
    {
        // The first child of the shop button serves as a badge that shows while some locked car is
        // affordable.
        if (CheckActivateThong_Bao())
        {
            buttonShop.transform.GetChild(0).gameObject.SetActive(true);
        }
        else
        {
            buttonShop.transform.GetChild(0).gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Hides active coins, TextAddCoin-tagged objects and TimeDeactivate effects, so nothing from
    /// the last run stays on screen.
    /// </summary>
    void DecactivateTextImageCoin_ObjectCoin_Effect()
    {
        // Obj coin
        Coin[] objCoin = FindObjectsOfType<Coin>();
        for (int i = 0; i < objCoin.Length; i++)
        {
            if (objCoin[i].gameObject.activeInHierarchy)
            {
                objCoin[i].gameObject.SetActive(false);
            }
        }
        // Text+ image coin
        GameObject[] objTextCoin = GameObject.FindGameObjectsWithTag("TextAddCoin");
        for (int i = 0; i < objTextCoin.Length; i++)
        {
            if (objTextCoin[i].activeInHierarchy)
            {
                objTextCoin[i].SetActive(false);
            }
        }
        // Effect
        TimeDeactivate[] objEffect = FindObjectsOfType<TimeDeactivate>();
        for (int i = 0; i < objEffect.Length; i++)
        {
            if (objEffect[i].gameObject.activeInHierarchy)
            {
                objEffect[i].gameObject.SetActive(false);
            }
        }
    }
    #endregion

    #region Platform Support
    public void RateApp()
    {
        AudioManager.Instance.Play("ClickButton");
        GameHelper.OpenUrl(Config.LINK_APP);
    }

    public void ShareBtnPress()
    {
        AudioManager.Instance.Play("ClickButton");
        GameHelper.ShareApp(Config.LINK_APP);
    }

    public void Leadboard()
    {
        AudioManager.Instance.Play("ClickButton");
        GameHelper.GetLeardBoard();
    }
    #endregion
}
