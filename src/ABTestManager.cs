using System.IO;
using UnityEngine;

/// <summary>
/// Puts the player in one group of the running A/B test. The group is drawn at random on the
/// first start and kept in a save file of its own.
/// </summary>
public class ABTestManager : MonoBehaviour
{
    private const string SAVE_TAG_GROUP_INDEX = "GroupIndex";

    public string _abTestType;
    public int _groupCount = 2;

    private int _groupIndex;

    private static ABTestManager _instance = null;
    public static ABTestManager Instance
    {
        get { return _instance; }
    }

    void Awake()
    {
        _instance = this;
        Load();
    }

    public static string SaveFileName
    {
        get { return "saveabtest"; }
    }

    public static string SaveFilePath
    {
        get { return Path.Combine(Path.GetDirectoryName(Game.SaveFilePath), SaveFileName); }
    }

    public string AbTestType
    {
        get { return _abTestType; }
    }

    public int GroupIndex
    {
        get { return _groupIndex; }
    }

    public void Load()
    {
        SaveDocument document = SaveDocument.Load(SaveFilePath);
        if (document != null)
        {
            _groupIndex = (int)document.Root[SAVE_TAG_GROUP_INDEX];
            return;
        }
        _groupIndex = Random.Range(0, _groupCount);
        document = new SaveDocument();
        document.Version = Game.SAVE_VERSION_CURRENT;
        document.Root[SAVE_TAG_GROUP_INDEX] = (SaveValue)_groupIndex;
        document.Save(SaveFilePath);
    }
}
