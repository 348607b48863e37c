/*
 * Tracks the current level and its progress. It loads per-level numbers from a comma-separated
 * text asset, counts OnSliderLevel events into a slider, and on reaching the target saves the next
 * level and ends the round after a delay. ObjectGenerator calls GetIndexItem and GetItemBlock for
 * each spawned item to pick its hit count and, near the end, the exact remaining sizes so that the
 * total number of smallest items lands on the target. GetPathData must run before ReadLevelText
 * because it sets the file path.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using EventFramework;
using System.IO;

public class LevelController : Singleton<LevelController>
{
    [HideInInspector]
    public int level;
    /// <summary>
    /// PlayerPrefs key for the saved level, read with a default of 1.
    /// </summary>
    string strLevel = "Level";
    [SerializeField]
    private Text textLevel;
    [SerializeField]
    private Text textNextLevel;

    [SerializeField]
    private Slider sliderLevel;

    /// <summary>
    /// Progress count, one per smallest item broken, compared against numberMax from the level row.
    /// </summary>
    [HideInInspector]
    public float number;
    private float numberMax;
    private int numberItemDisplayMax;

    [HideInInspector]
    public int numberMinCoin;
    [HideInInspector]
    public int numberMaxCoin;
    public int NumberItemDisplayMax { get { return numberItemDisplayMax; } }


    private string pathData;
    private string[] arrStr;
    /// <summary>
    /// Upper bound for random hit counts later in a level, computed by GetMaxIndexItem_Level.
    /// </summary>
    private int indexMaxItemLevel;

    void Awake()
    {
        level = PlayerPrefs.GetInt(strLevel,1);
    }
    void Start()
    {

        GetPathData();
        this.RegisterListener(EventID.OnSliderLevel, (param) => GetSliderLevel());

       GetParamLevel();
    }

    public void GetParamLevel()
    {
        GetTextLevel();

        number = 0;
        sliderLevel.value = 0f;
        // Rows are zero-based while levels start at 1.
        arrStr = ReadLevelText(level - 1);
        
        if(arrStr != null)
        {
            if(arrStr.Length != 0)
            {

                numberMax = int.Parse(arrStr[(int)LevelDataID.MaxNumber]);
                numberItemDisplayMax = int.Parse(arrStr[(int)LevelDataID.MaxItemDisplay]);
                numberMinCoin = int.Parse(arrStr[(int)LevelDataID.MinCoin]);
                numberMaxCoin = int.Parse(arrStr[(int)LevelDataID.MaxCoin]);
                indexMaxItemLevel = GetMaxIndexItem_Level();
                return;
            }
        }
       
        // A level with no row in the file reuses the parameters of a fixed row.
        arrStr = ReadLevelText(430);
        numberMax = int.Parse(arrStr[(int)LevelDataID.MaxNumber]);
        numberItemDisplayMax = int.Parse(arrStr[(int)LevelDataID.MaxItemDisplay]);
        numberMinCoin = int.Parse(arrStr[(int)LevelDataID.MinCoin]);
        numberMaxCoin = int.Parse(arrStr[(int)LevelDataID.MaxCoin]);
        indexMaxItemLevel = GetMaxIndexItem_Level();

    }


    /// <summary>
    /// Listener for OnSliderLevel: each event adds one, and the slider shows number/numberMax, so
    /// 12 of 48 shows 0.25.
    /// </summary>
    void GetSliderLevel()
    {

        number++;
        sliderLevel.value = number / numberMax;
        if (number >= numberMax)
        {

            StartCoroutine(Complete());
        }
    }


    /// <summary>
    /// After a 2 second delay it resets the player and reports completion, then stores level + 1 so
    /// the next GetParamLevel loads the following row.
    /// </summary>
    IEnumerator Complete()
    {
        yield return new WaitForSeconds(2f);
        Singleton<AudioManager>.Instance.Play(AudioID.GameComplete.ToString());
        Singleton<PlayerController>.Instance.ResetParam();
        Singleton<GameManager>.Instance.GameComplete();
        level++;
        PlayerPrefs.SetInt(strLevel, level);
        Singleton<GameManager>.Instance.gameState = GameState.GameComplete;
    }

    public void ContinueGame()
    {
        Singleton<ObjectGenerator>.Instance.ResetParam();
        GetParamLevel();

    }

    void GetTextLevel()
    {
        textLevel.text = level.ToString();
        textNextLevel.text = (level + 1).ToString();
    }



    /// <summary>
    /// Reads Level.bytes from streaming assets with WWW, waiting until it is done, then writes the
    /// bytes under persistentDataPath so ReadLevelText can open them with a plain StreamReader.
    /// </summary>
    void GetPathData()
    {
        string path = Path.Combine(Application.streamingAssetsPath, "Level.bytes");

        WWW reader = new WWW(path);
        while (!reader.isDone) { }

        string pathInAndroid = Application.persistentDataPath + "/Level";
        File.WriteAllBytes(pathInAndroid, reader.bytes);
        pathData = pathInAndroid;
    }

    string[] ReadLevelText(int Level)
    {
        StreamReader reader = new StreamReader(pathData);
        string str = reader.ReadToEnd();
        reader.Close();
        // Splits on newline characters; each row is then split on commas into fields addressed by
        // LevelDataID.
        string[] strArr = str.Split("\n"[0]);
        if (Level >= strArr.Length)
        {
            return null;
        }

        return strArr[Level].Split(',');

    }


    /// <summary>
    /// Picks an item's starting hit count from the progress fraction. At 10% or less it equals
    /// level; below 70% it is drawn from level + 1 up to 3/5 of indexMaxItemLevel, with an
    /// exclusive bound; from 70% onward it rises toward indexMaxItemLevel. For example, with level
    /// 3, max 9 and 80% progress, 4 &gt; 9/2 = 4 is false, so Random.Range(4, 9) gives 4 to 8.
    /// </summary>
    public void GetIndexItem(ItemController item)
    {
        if (number / numberMax <= 0.1f)
        {
            item.GetIndexItem(level);
        }
        else if (number / numberMax > 0.1f && number / numberMax < 0.7f)
        {
            if (level + 1 > (indexMaxItemLevel * 3) / 5)
            {
                // The int Random.Range excludes its upper bound, so this yields level + 1.
                item.GetIndexItem(Random.Range(level + 1, level + 2));

            }
            else
            {
                item.GetIndexItem(Random.Range(level + 1, (indexMaxItemLevel * 3) / 5));
            }

        }
        else if (number / numberMax >= 0.7f)
        {
            if (level + 1 > indexMaxItemLevel / 2)
            {
                item.GetIndexItem(Random.Range(level + 1, indexMaxItemLevel));
            }
            else
            {
                item.GetIndexItem(Random.Range(indexMaxItemLevel / 2, indexMaxItemLevel));
            }

        }

    }

    /// <summary>
    /// Adds the smallest-item counts of every displayed item, including the new one, to the current
    /// progress. Reaching numberMax exactly stops spawning; falling short by 1 to 7 blocks normal
    /// spawning and queues end sizes that fill the gap.
    /// </summary>
    public void GetItemBlock(ItemController item)
    {
        float currentNumber = number;
        for (int i = 0; i < Singleton<ObjectGenerator>.Instance.listItemDisPlay.Count; i++)
        {
            currentNumber = currentNumber + Singleton<ObjectGenerator>.Instance.listItemDisPlay[i].GetNumberScale();
        }

        if(currentNumber == numberMax)
        {
            Singleton<ObjectGenerator>.Instance.isItemDisplayEnd = true;
        }
        if (currentNumber > numberMax - 8 && currentNumber < numberMax)
        {

            GetItemEnd((int)(numberMax - currentNumber));
            Singleton<ObjectGenerator>.Instance.isBlockItem = true;
        }

    }

    /// <summary>
    /// Maps a gap in smallest items to size steps whose counts add up to it, with size 3 worth 1,
    /// size 2 worth 2 and size 1 worth 4; a gap of 7 queues 3, 2, 1 (1 + 2 + 4), and other values
    /// leave the queue unchanged.
    /// </summary>
    public void GetItemEnd(int indexScaleItem)
    {

        switch (indexScaleItem)
        {
            case 7:
                Singleton<ObjectGenerator>.Instance.listIndexScaleItemEnd = new List<int> { 3, 2, 1 };
                break;

            case 6:
                Singleton<ObjectGenerator>.Instance.listIndexScaleItemEnd = new List<int> { 2, 1 };
                break;

            case 5:
                Singleton<ObjectGenerator>.Instance.listIndexScaleItemEnd = new List<int> { 3, 1 };
                break;

            case 4:
                Singleton<ObjectGenerator>.Instance.listIndexScaleItemEnd = new List<int> { 1 };
                break;

            case 3:
                Singleton<ObjectGenerator>.Instance.listIndexScaleItemEnd = new List<int> { 3, 2 };
                break;

            case 2:
                Singleton<ObjectGenerator>.Instance.listIndexScaleItemEnd = new List<int> { 2 };
                break;

            case 1:
                Singleton<ObjectGenerator>.Instance.listIndexScaleItemEnd = new List<int> { 3 };
                break;

            default:
                break;
        }
    }

    /// <summary>
    /// Combines GameManager's paramSpeed and paramDamage with the level using integer division,
    /// caps the result at level squared, and raises exactly 1 to 2; for example, speed 2, damage
    /// 120 and level 3 give 3 + 3 = 6, under the cap of 9.
    /// </summary>
    int GetMaxIndexItem_Level()
    {
        int maxIndex = (Singleton<GameManager>.Instance.paramSpeed * level) / 2;
        maxIndex += ((Singleton<GameManager>.Instance.paramDamage - 100) * level) / 20;
        int indexNext = level * level;
        if (maxIndex > indexNext)
        {
            maxIndex = indexNext;
        }

        if (maxIndex == 1)
        {
            maxIndex = 2;
        }
        return maxIndex;
    }

    /// <summary>
    /// Progress expressed as a percentage.
    /// </summary>
    public float GetPercentLevelOver()
    {
        return (number / numberMax) * 100;
    }
}
