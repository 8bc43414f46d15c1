/*
 * Stores player options (music and SFX volume, vibration, static camera, screen shake, fullscreen,
 * resolution, colour-blind mode) in public fields, fills them from options.dat in the persistent
 * data folder at Start, and writes them back through Save. When the "Main Menu" scene loads,
 * OnSceneLoaded finds that menu's OptionController widgets by object name and pushes the stored
 * values into them. While that scene is current, Update reads the widgets back every frame and
 * applies screen size and fullscreen mode. Values move between widgets and fields as strings such
 * as "ON", "7" or "1920x1080", and OptionsData is the flat copy that is serialized as JSON.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System;
using System.Collections.Generic;
using System.IO;
 
public class OptionsManager : Persistent<OptionsManager> {


    /// <summary>
    /// Assigned only in OnSceneLoaded when "Main Menu" loads; Update reads them only while
    /// currentSceneName is still "Main Menu".
    /// </summary>
    private OptionController musicVolumeOption, sfxVolumeOption;
    private OptionController vibrationOption, staticCameraOption, screenShakeOption;
    private OptionController fullscreenOption;
    private OptionController resolutionOption;
    private OptionController colorBlindOption;
    /// <summary>
    /// Set on every scene load and used as the gate for all of Update's work.
    /// </summary>
    private string currentSceneName;

    /// <summary>
    /// Volume is kept as a step from 0 to 10 and turned into a 0..1 factor by GetMusicVolume and
    /// GetSfxVolume.
    /// </summary>
    [Range(0, 10)]
    public int musicVolume;

    [Range(0, 10)]
    public int sfxVolume;

    public bool vibration, staticCamera, screenShake;

    public bool fullscreen;
    /// <summary>
    /// Two entries: index 0 is the width and index 1 is the height.
    /// </summary>
    public int[] resolution;

    public bool colorBlind;


    /// <summary>
    /// Both lists are built once, in Start. The windowed list is the fullscreen list without its
    /// last entry whenever there is more than one entry.
    /// </summary>
    private List<string> fullscreenResolutions;
    private List<string> windowedResolutions;



    private void Start()
    {
        // The lists and the default resolution are set before Load runs. The default is the last
        // mode in Screen.resolutions, and Load replaces it only when a readable options file
        // exists.
        fullscreenResolutions = GetResolutionList(fullscreen: true);
        windowedResolutions = GetResolutionList(fullscreen: false);
        resolution = new int[] { Screen.resolutions[Screen.resolutions.Length - 1].width, Screen.resolutions[Screen.resolutions.Length - 1].height };
        Load();
    }

    private void Update()
    {
        // Copies each widget's current item into the matching field every frame, then applies the
        // result to the screen. A widget that was not found is skipped, so its field keeps its
        // loaded value.
        if (currentSceneName == "Main Menu")
        {
            if (musicVolumeOption != null)
            {
                // OptionToInt uses int.Parse, so the widget's item must be a plain number string
                // such as "7".
                musicVolume = OptionToInt(musicVolumeOption.GetItem());
            }
            if (sfxVolumeOption != null)
            {
                sfxVolume = OptionToInt(sfxVolumeOption.GetItem());
            }
            if (vibrationOption != null)
            {
                vibration = OptionToBoolean(vibrationOption.GetItem());
            }
            if (staticCameraOption != null)
            {
                staticCamera = OptionToBoolean(staticCameraOption.GetItem());
            }
            if (screenShakeOption != null)
            {
                screenShake = OptionToBoolean(screenShakeOption.GetItem());
            }
            if (fullscreenOption != null)
            {
                fullscreen = OptionToBoolean(fullscreenOption.GetItem());
            }
            if (resolutionOption != null)
            {
                // The widget holds strings like "1280x720", which OptionToResolution splits into
                // {1280, 720}.
                resolution = OptionToResolution(resolutionOption.GetItem());
            }
            if (colorBlindOption != null)
            {
                colorBlind = OptionToBoolean(colorBlindOption.GetItem());
            }
            // Compares against the window size, which SetResolution sets; in a window the monitor's
            // current mode differs from it.
            if (Screen.width != resolution[0] || Screen.height != resolution[1])
            {
                Screen.SetResolution(resolution[0], resolution[1], fullscreen);
            }
            // When the fullscreen list has more than one entry, the windowed list has one fewer,
            // so a count mismatch means the widget holds the other mode's list. For example, with
            // 5 fullscreen entries and fullscreen off, a 5-item widget is refilled with the 4
            // windowed entries.
            if (fullscreen == false && windowedResolutions.Count != resolutionOption.Count())
            {
                resolutionOption.InitializeList(windowedResolutions);
            }
            else if (fullscreen == true && fullscreenResolutions.Count != resolutionOption.Count())
            {
                resolutionOption.InitializeList(fullscreenResolutions);
            }
            // Only writes Screen.fullScreen when it differs, so the mode is not reassigned every
            // frame.
            if (Screen.fullScreen != fullscreen)
            {
                Screen.fullScreen = fullscreen;
            }
        }
    }

    /// <summary>
    /// Fills the main menu widgets from the current fields so the menu opens showing the saved or
    /// default choices. Other scenes only update currentSceneName.
    /// </summary>
    public override void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        currentSceneName = scene.name;
        if (scene.name == "Main Menu")
        {   
            musicVolumeOption = GameObject.Find("Music Volume Option").GetComponent<OptionController>();
            if (musicVolumeOption != null)
	        {
                musicVolumeOption.SetItem(IntToOption(musicVolume));
	        }
            sfxVolumeOption = GameObject.Find("SFX Volume Option").GetComponent<OptionController>();
            if (sfxVolumeOption != null)
	        {
                sfxVolumeOption.SetItem(IntToOption(sfxVolume));
	        }
            vibrationOption = GameObject.Find("Vibration Option").GetComponent<OptionController>();
            if (vibrationOption != null)
	        {
                vibrationOption.SetItem(BooleanToOption(vibration));
	        }
            staticCameraOption = GameObject.Find("Static Camera Option").GetComponent<OptionController>();
            if (staticCameraOption != null)
	        {
                staticCameraOption.SetItem(BooleanToOption(staticCamera));
	        }
            screenShakeOption = GameObject.Find("Screen Shake Option").GetComponent<OptionController>();
            if (screenShakeOption != null)
	        {
                screenShakeOption.SetItem(BooleanToOption(screenShake));
	        }
            fullscreenOption = GameObject.Find("Fullscreen Option").GetComponent<OptionController>();
            if (fullscreenOption != null)
	        {
                fullscreenOption.SetItem(BooleanToOption(fullscreen));
	        }
            resolutionOption = GameObject.Find("Resolution Option").GetComponent<OptionController>();
            if (resolutionOption != null)
	        {
                // Always starts from the fullscreen list, and Update swaps in the windowed list on
                // the next frame if fullscreen is off. The list is filled before SetItem so that
                // the stored resolution can be picked from it.
                resolutionOption.InitializeList(fullscreenResolutions);
                resolutionOption.SetItem(ResolutionToOption(resolution[0], resolution[1]));
	        }
            colorBlindOption = GameObject.Find("Color Blind Option").GetComponent<OptionController>();
            if (colorBlindOption != null)
	        {
                colorBlindOption.SetItem(BooleanToOption(colorBlind));
	        }
        }
    }

    /// <summary>
    /// Builds one "WxH" string per distinct size in Screen.resolutions, in that array's order.
    /// </summary>
    List<string> GetResolutionList(bool fullscreen = true)
    {
        var options = new List<string>();
        var modes = new List<Resolution>();
        for (int i = 0; i < Screen.resolutions.Length; i++)
        {
            var mode = Screen.resolutions[i];
            string option = ResolutionToOption(mode.width, mode.height);
            // Sizes that repeat at several refresh rates collapse into one option. For example,
            // 1920x1080 at 60 Hz and then at 144 Hz gives a single "1920x1080" entry, and the 144
            // Hz mode is kept in modes.
            if (!options.Contains(option))
            {
                options.Add(option);
                modes.Add(mode);
            }
            else
            {
                int index = options.IndexOf(option);
                if (mode.refreshRate > modes[index].refreshRate)
                {
                    // The string is unchanged; only the matching modes entry is replaced.
                    options[index] = option;
                    modes[index] = mode;
                }
            }
        }
        // For windowed mode the last size in the list is dropped, but a single-entry list is kept
        // whole.
        if (options.Count > 1 && !fullscreen)
        {
            options.RemoveAt(options.Count - 1);
        }
        return options;
    }

    /// <summary>
    /// Only the exact string "ON" counts as true; "OFF" or any other text gives false.
    /// </summary>
    bool OptionToBoolean(string itemOption)
    {
        return (itemOption == "ON") ? true : false;
    }

    string BooleanToOption(bool boolean)
    {
        return (boolean == true) ? "ON" : "OFF";
    }

    int OptionToInt(string itemOption)
    {
        return int.Parse(itemOption);
    }

    string IntToOption(int integer)
    {
        return integer.ToString();
    }

    /// <summary>
    /// Splits on 'x', so "1280x720" gives {1280, 720}.
    /// </summary>
    int[] OptionToResolution(string itemOption)
    {
        string[] res = itemOption.Split('x');
        return new int[] {int.Parse(res[0]), int.Parse(res[1])};
    }

    string ResolutionToOption(int width, int height)
    {
        return string.Format("{0}x{1}", width, height);
    }

    /// <summary>
    /// Turns the 0..10 step into a volume factor: a step of 7 gives 0.7 and a step of 10 gives 1.0.
    /// </summary>
    public float GetMusicVolume()
    {
        return (float) musicVolume / 10f;
    }
    public float GetSfxVolume()
    {
        return (float) sfxVolume / 10f;
    }

    /// <summary>
    /// Copies every option field into a new OptionsData and writes it as JSON to the same path that
    /// Load reads.
    /// </summary>
    public void Save()
    {
        OptionsData data = new OptionsData();
        data.musicVolume = musicVolume;
        data.sfxVolume = sfxVolume;
        data.vibration = vibration;
        data.staticCamera = staticCamera;
        data.screenShake = screenShake;
        data.fullscreen = fullscreen;
        data.resolution = resolution;
        data.colorBlind = colorBlind;
        File.WriteAllText(Application.persistentDataPath + "/options.dat", JsonUtility.ToJson(data));
    }

    /// <summary>
    /// A missing file leaves every field as Start set it.
    /// </summary>
    private void Load()
    {
        if (File.Exists(Application.persistentDataPath + "/options.dat"))
        {
            OptionsData data = null;
            try
            {
                data = JsonUtility.FromJson<OptionsData>(File.ReadAllText(Application.persistentDataPath + "/options.dat"));
            }
            catch (ArgumentException)
            {
            }
            // An ArgumentException from parsing is caught and leaves data null, so this return
            // also keeps the current values.
            if (data == null)
            {
                return;
            }
            musicVolume = data.musicVolume;
            sfxVolume = data.sfxVolume;
            vibration = data.vibration;
            staticCamera = data.staticCamera;
            screenShake = data.screenShake;
            fullscreen = data.fullscreen;
            resolution = data.resolution;
            colorBlind = data.colorBlind;
        }
    }
}

/// <summary>
/// Flat, serializable copy of the option fields, used only as the JSON shape for Save and Load.
/// </summary>
[Serializable]
class OptionsData
{
    public int musicVolume, sfxVolume;
    public bool vibration, staticCamera, screenShake;
    public bool fullscreen;
    public int[] resolution;
    public bool colorBlind;

    public OptionsData()
    {

    }
}
