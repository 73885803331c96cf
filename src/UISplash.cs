/*
 * Drives the title screen: it wires the music and sound switches, preloads assets on the first
 * visit while filling a progress bar, then lets a tap start the game. Init reads the ResFileList
 * text resource and asks ResMgr to load each listed asset under the preload prefixes. Each request
 * adds to preLoadTotalCount, and each load callback adds to loadedCount. Update turns the two
 * counts into the bar fill; once they meet, it warms the spine pool, sets
 * GameDataManager.loadedResources and shows the start button 0.9 s later. On later visits that
 * flag skips loading and the button shows at once.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using DG.Tweening;
using System.Collections.Generic;
using System;

public class UISplash : MonoBehaviour
{
    Button btnMusicOn;
    Button btnMusicOff;
    Button btnSoundOn;
    Button btnSoundOff;


    private string preLoadTexturePath;
    private string preLoadAudioFilePath;
    private string preLoadParticleFilePath;
    private string preLaodPrefabFilePath;
    private List<string> preLoadAudioClipRes;
    private List<string> preLoadParticleRes;


    /// <summary>
    /// Sets the folder prefixes for preloading. Init matches ResFileList lines against all of them,
    /// and ReadFiles walks three of them on disk.
    /// </summary>
    public UISplash()
    {
        preLoadTexturePath = "Textures";
        preLoadAudioFilePath = "Sound/";
        preLoadParticleFilePath = "FX";
        preLaodPrefabFilePath = "Prefabs";
        preLoadAudioClipRes = new List<string>()
        {
            "Sound/music_menu",
            "Sound/music_gaming"
        };
        preLoadParticleRes = new List<string>()
        {
            $"Effects/Common/effect_xiaochu_stone{1}",
            $"Effects/Common/effect_xiaochu_stone{2}",
            $"Effects/Common/effect_xiaochu_stone{3}",
            $"Effects/Common/effect_xiaochu_stone{4}",
            $"Effects/Common/effect_xiaochu_stone{5}"
        };
    }
    public GameObject loadBar;
    public Image progressBar;
    public Button btnStart;
    void Awake()
    {
        // Outside the editor, Unity logging is turned off.
        if (!Application.isEditor && Debug.unityLogger.logEnabled)
        {
            Debug.unityLogger.logEnabled = false;
        }
        btnStart.gameObject.SetActive(false);
        // The file list is read here so that Init, called from Start, has its text.
        TextAsset resFileListAsset = Resources.Load<TextAsset>("ResFileList");
        resFileListStr = resFileListAsset.ToString();
        btnMusicOn = transform.Find("Panel/TopBar/ButtonMusicOn").GetComponent<Button>();
        btnMusicOff = transform.Find("Panel/TopBar/ButtonMusicOff").GetComponent<Button>();
        btnSoundOn = transform.Find("Panel/TopBar/ButtonSoundOn").GetComponent<Button>();
        btnSoundOff = transform.Find("Panel/TopBar/ButtonSoundOff").GetComponent<Button>();
        AudioManager AudioManagerInstance = AudioManager.Instance;

        btnStart.gameObject.SetActive(false);
        // The switches start out showing the saved state, as on the pause panel.
        if (AudioManagerInstance.BgmOff)
        {
            btnMusicOn.GetComponent<EXButton>().SetOffSprite();
        }
        if (AudioManagerInstance.SoundOff)
        {
            btnSoundOn.GetComponent<EXButton>().SetOffSprite();
        }

        // Each switch flips the current state: a tap turns music on when it is off, and off when
        // it is on.
        btnMusicOn.onClick.AddListener(() =>
        {
            if (AudioManagerInstance.bgmOff)
            {
                AudioManagerInstance.BGMTurnOn();
            }
            else
            {
                AudioManagerInstance.BGMTurnOff();
            }
        });

        btnSoundOn.onClick.AddListener(() =>
        {
            if (AudioManagerInstance.soundOff)
            {
                AudioManagerInstance.SoundTurnOn();
            }
            else
            {
                AudioManagerInstance.SoundTurnOff();
            }
        });
    }

    private void ReadFiles()
    {
        ReadFileRecurtion(preLoadParticleFilePath);
        ReadFileRecurtion(preLaodPrefabFilePath);
        ReadFileRecurtion(preLoadAudioFilePath);
    }

    /// <summary>
    /// Walks Application.dataPath/Resources/path on disk. Entries with no extension are treated as
    /// folders and walked with their last name appended, and .meta files are skipped. For a file,
    /// the part after "Resources/" up to the first dot becomes the load path, so
    /// .../Resources/FX/a/b.prefab loads as FX/a/b. Each request adds one to the total, and its
    /// callback adds one to loadedCount.
    /// </summary>
    private void ReadFileRecurtion(string path)
    {
        string direString = Application.dataPath + "/Resources/" + path;
        string[] entities = Directory.GetFileSystemEntries(direString);
        for (int i = 0; i < entities.Length; i++)
        {
            string item = entities[i].Replace(@"\", "/");
            string extension = Path.GetExtension(item);
            if (extension == string.Empty)
            {
                ReadFileRecurtion(path + "/" + item.Split('/')[item.Split('/').Length - 1]);
                continue;
            }
            if (extension == ".meta")
            {
                continue;
            }
            Type type = GetAssetType(extension);
            int resourcesIndex = item.IndexOf(splitString);
            if (resourcesIndex == -1)
            {
                continue;
            }
            string preLoadPath = item.Substring(resourcesIndex + splitString.Length);
            if (Application.platform == RuntimePlatform.Android)
            {
                preLoadPath = preLoadPath.Split('.')[0];
            }
            else
            {
                preLoadPath = preLoadPath.Split('.')[0];
            }
            ResMgr.GetInstance().LoadAsset(preLoadPath, new LoadListener((UnityEngine.Object obj) =>
             {
                 loadedCount++;
             }, null), type, false);
            preLoadTotalCount++;
        }
    }

    string splitString = "Resources/";


    string resFileListStr = string.Empty;

    /// <summary>
    /// Only preload resources inside pre load path list.
    /// </summary>
    private void ReadFileByResFileList(List<string> preLoadPathList)
    {
        // Turning CRLF into LF before the split means either line ending works. A line is loaded
        // when it starts with any given prefix; Sound/music_menu.mp3 matches Sound/ and loads as
        // Sound/music_menu with type AudioClip.
        string[] splitStrings = resFileListStr.Replace("\r\n", "\n").Split('\n');
        for (int i = 0; i < splitStrings.Length; i++)
        {
            bool matched = false;
            foreach (string item in preLoadPathList)
            {
                if (splitStrings[i].StartsWith(item))
                {
                    matched = true;
                }
            }
            if (!matched)
            {
                continue;
            }

            string extension = Path.GetExtension(splitStrings[i]);
            // Everything from the first dot on is dropped, leaving the Resources path without
            // extension.
            string preLoadPath = splitStrings[i].Split('.')[0];

            Type type = GetAssetType(extension);
            ResMgr.GetInstance().LoadAsset(preLoadPath, new LoadListener((UnityEngine.Object obj) =>
            {
                loadedCount++;
            }, null), type, true);
            // The total rises as each request is made and loadedCount as each callback runs, and
            // Update compares the two.
            preLoadTotalCount++;
        }
    }

    /// <summary>
    /// Get asset type by extension name.
    /// </summary>
    private Type GetAssetType(string extension)
    {
        switch (extension)
        {
            case ".mp3":
            case ".ogg":
                return typeof(AudioClip);
            case ".controller":
                return typeof(RuntimeAnimatorController);
            case ".png":
                return typeof(Sprite);
            default:
                break;
        }
        return null;
    }
    /// <summary>
    /// Loading starts only if GameDataManager has not yet recorded a finished load. The start text
    /// then fades out and back in over 1.5 s, looping with no end.
    /// </summary>
    void Start()
    {


        if (!GameDataManager.Instance.loadedResources)
        {
            Init();
        }
        else
        {
            ShowStartButton();
        }
        AudioManager.Instance.PlayBGMMenu();
        btnStart.GetComponentsInChildren<Text>(true)[0].DOFade(0, 1.5f).SetEase(Ease.InOutBack).SetLoops(-1, LoopType.Yoyo);
        LoadResources();
    }

    /// <summary>
    /// Opens LevelSelect, and the sceneLoaded handler unsubscribes itself on the first load.
    /// </summary>
    public void StartGame()
    {
        AudioManager.Instance.PlaySoundButtonClick();
        SceneManager.sceneLoaded += OnSceneLoaded;
        SceneManager.LoadScene("LevelSelect");
    }

    void OnSceneLoaded(Scene arg0, LoadSceneMode arg1)
    {
        SceneManager.sceneLoaded -= OnSceneLoaded;
    }

    bool inited = false;

    /// <summary>
    /// Preload all resources and add load callback method to count loaded amounts of resources.
    /// </summary>
    private void Init()
    {

        // Any ResFileList line starting with one of these five prefixes is preloaded.
        List<string> preLoadPathList = new List<string>
        {
            preLoadAudioFilePath,
            preLoadParticleFilePath,
            preLaodPrefabFilePath,
            preLoadTexturePath,
            "Effects"
        };


        ReadFileByResFileList(preLoadPathList);
        inited = true;


    }

    private void LoadResources()
    {
    }

    void Update()
    {
        // While the quit dialog is shown, Escape is not passed on to the Android side.
        if (Input.GetKeyDown(KeyCode.Escape) && !quitNativeDialogShowing)
        {
            AndroidSDKManager.Instance.Call("onBackPressed");
        }
        // Any click or touch after loading ends starts the game, and the start button is not
        // needed for this; one on a button (music, sound, the quit dialog) is left to the button.
        if ((Input.GetMouseButtonDown(0) || Input.touchCount > 0) && !EventSystem.current.IsPointerOverGameObject())
        {
            if (GameDataManager.Instance.loadedResources)
            {
                StartGame();
            }
        }

        //  Resources loaded.
        if (GameDataManager.Instance.loadedResources)
        {
            return;
        }

        // loadComplete stops the finishing steps below from running twice in the frames before
        // loadedResources is set.
        if (loadComplete)
        {
            return;
        }
        // With 40 requests and 10 done, the bar is 0.25 full. If no line matched, both counts are
        // 0 and loading finishes on the first frame.
        progressBar.fillAmount = (float)loadedCount / (float)preLoadTotalCount;
        if (loadedCount >= preLoadTotalCount)
        {
            loadComplete = true;
            // The pool is warmed before loadedResources is set, because InitSpineObjectPool
            // returns at once when that flag is already true.
            InitSpineObjectPool();
            GameDataManager.Instance.loadedResources = true;
            Invoke("ShowStartButton", 0.9f);
        }

    }

    /// <summary>
    /// Takes one spine object for each of the seven skins button_group1 to button_group7. It adds a
    /// SpinePoolObject where one is missing and calls Recircle on it straight away.
    /// </summary>
    private void InitSpineObjectPool()
    {
        if (GameDataManager.Instance.loadedResources)
        {
            return;
        }
        for (int j = 0; j < 7; j++)
        {

			string spineSkeletonName = "button_group" + (j + 1);
            GameObject spineObject = SpriteSpineManager.Instance.GetSpine("Prefabs/SpineAnim/SpineImageGroup", spineSkeletonName, "animation");
            if (spineObject.GetComponent<SpinePoolObject>() == null)
            {
                spineObject.AddComponent<SpinePoolObject>();
            }
            spineObject.GetComponent<SpinePoolObject>().Recircle();
        }
    }
    bool loadComplete = false;

    public bool quitNativeDialogShowing = false;
    int preLoadTotalCount = 0;
    int loadedCount = 0;
    /// <summary>
    /// Swaps the progress bar for the start button.
    /// </summary>
    void ShowStartButton()
    {
        btnStart.gameObject.SetActive(true);
        loadBar.gameObject.SetActive(false);
    }
}
