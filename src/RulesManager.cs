/*
 * Holds the active match rules and keeps them in sync with the main menu's option widgets. Each
 * rule setting has a list that pairs the text shown in its menu option with the value the game
 * uses. A Preset stores only those texts, and ConvertPresetToRules and ConvertRulesToPreset
 * translate between texts and values through the lists. On the main menu, Update reads every
 * option into CurrentRules each frame, switches to a Custom preset when the values stop matching
 * the named preset, and writes the settled rules back to the options. The Custom preset is loaded
 * from disk at Start and written by Save.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Rewired;

using System.IO;

public class RulesManager : Persistent<RulesManager>
{
    /// <summary>
    /// Concrete rule values for one match, as opposed to Preset, which holds the menu texts that
    /// name those values. presetName records which preset the values came from, or Custom.
    /// </summary>
    [Serializable] public class Rules
    {
        public string presetName;
        public int winScore;
        public float gameTime;
        public int gravity;
        public float shields;
        public bool confined;
        public int playerSize;
        public float ballSize;
        public int kick;
        public int tether;
        public bool winBy2;
        public int ballSpeed;
        public int playerSpeed;
        public int ballType;
        public float timeSpeed;
        public int ballCount;
        public float cameraAngle;
        public bool anonMode;

        public Rules()
        {
        }

        /// <summary>
        /// Copies every field, presetName included, into this instance, so CurrentRules keeps the
        /// same object while its contents change.
        /// </summary>
        public void Replace(Rules newRules)
        {
            presetName = newRules.presetName;
            winScore = newRules.winScore;
            gameTime = newRules.gameTime;
            gravity = newRules.gravity;
            shields = newRules.shields;
            confined = newRules.confined;
            playerSize = newRules.playerSize;
            ballSize = newRules.ballSize;
            kick = newRules.kick;
            tether = newRules.tether;
            winBy2 = newRules.winBy2;
            ballSpeed = newRules.ballSpeed;
            playerSpeed = newRules.playerSpeed;
            ballType = newRules.ballType;
            timeSpeed = newRules.timeSpeed;
            ballCount = newRules.ballCount;
            cameraAngle = newRules.cameraAngle;
            anonMode = newRules.anonMode;
        }

        /// <summary>
        /// Compares every setting but leaves presetName out, so Update can tell whether the current
        /// values still match a named preset whatever name is attached. Float fields compare
        /// exactly, so matching values must come from the same lists.
        /// </summary>
        public override bool Equals(object obj)
        {
            Rules r2 = obj as Rules;
            bool eqStatus = false;
            if (winScore.Equals(r2.winScore) &&
                gameTime.Equals(r2.gameTime) &&
                gravity.Equals(r2.gravity) &&
                shields.Equals(r2.shields) &&
                confined.Equals(r2.confined) &&
                playerSize.Equals(r2.playerSize) &&
                ballSize.Equals(r2.ballSize) &&
                kick.Equals(r2.kick) &&
                tether.Equals(r2.tether) &&
                winBy2.Equals(r2.winBy2) &&
                ballSpeed.Equals(r2.ballSpeed) &&
                playerSpeed.Equals(r2.playerSpeed) &&
                ballType.Equals(r2.ballType) &&
                timeSpeed.Equals(r2.timeSpeed) &&
                ballCount.Equals(r2.ballCount) &&
                cameraAngle.Equals(r2.cameraAngle) &&
                anonMode.Equals(r2.anonMode))
            {
                eqStatus = true;
            }
            return eqStatus;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Builds short labels, in a fixed order, for each setting that differs from standardRules.
        /// Settings equal to the standard add nothing, so identical rules give an empty list. Each
        /// label depends only on this instance's value, not on which way it differs from the
        /// standard.
        /// </summary>
        public List<string> GetDifferencesToStandard(Rules standardRules)
        {
            List<string>rules = new List<string>();
            if (winScore != standardRules.winScore)
            {
                // A win score of 0 is shown as NO GOALS; 5, for example, gives 5 GOALS.
                if (winScore != 0)
                {
                    rules.Add(string.Format("{0} GOALS", winScore));
                }
                else
                {
                    rules.Add(string.Format("NO GOALS", winScore));
                }
            }
            if (gameTime != standardRules.gameTime)
            {
                // gameTime is in seconds, and above 60 the minutes are truncated: 180 gives 3
                // MINUTES and 150 gives 2 MINUTES. Exactly 60 and exactly 30 have their own
                // labels, and any other value at or below 60, such as 0, reads NO TIME.
                if (gameTime > 60)
                {
                    rules.Add(string.Format("{0} MINUTES", (int)gameTime / 60));
                }
                else if (gameTime == 60)
                {
                    rules.Add(string.Format("{0} MINUTE", (int)gameTime / 60));
                }
                else if (gameTime == 30)
                {
                    rules.Add(string.Format("30 SECONDS", gameTime));
                }
                else
                {
                    rules.Add(string.Format("NO TIME", gameTime));
                }
            }
            if (winBy2 != standardRules.winBy2)
            {
                rules.Add(string.Format("WIN BY 2"));
            }
            if (confined != standardRules.confined)
            {
                rules.Add(string.Format("CONFINED"));
            }
            if (anonMode != standardRules.anonMode)
            {
                rules.Add(string.Format("ANON MODE"));
            }
            if (shields != standardRules.shields)
            {
                // A value of -1 turns shields off. Any other value below 6 counts as short, and 6
                // or above as long.
                if (shields == -1)
                {
                    rules.Add("SHIELDS OFF");
                }
                else if (shields < 6)
                {
                    rules.Add("SHORT SHIELD");
                }
                else
                {
                    rules.Add("LONG SHIELD");
                }
            }
            if (gravity != standardRules.gravity)
            {
                // Only 0 reads as low gravity; every other differing value is labelled HIGH
                // GRAVITY.
                if (gravity == 0)
                {
                    rules.Add("LOW GRAVITY");
                }
                else
                {
                    rules.Add("HIGH GRAVITY");
                }
            }
            if (timeSpeed != standardRules.timeSpeed)
            {
                // 1 is the split point: 0.5 gives SLOW-MO and 1.5 gives FAST-MO.
                if (timeSpeed < 1)
                {
                    rules.Add("SLOW-MO");
                }
                else
                {
                    rules.Add("FAST-MO");
                }
            }
            if (cameraAngle != standardRules.cameraAngle)
            {
                rules.Add(string.Format("{0}° CAMERA", cameraAngle));
            }
            if (ballSize != standardRules.ballSize)
            {
                // 1.35 is the split point: 1 gives SMALL BALL and 1.5 gives LARGE BALL.
                if (ballSize < 1.35f)
                {
                    rules.Add("SMALL BALL");
                }
                else
                {
                    rules.Add("LARGE BALL");
                }
            }
            if (ballSpeed != standardRules.ballSpeed)
            {
                if (ballSpeed == 0)
                {
                    rules.Add("SLOW BALL");
                }
                else
                {
                    rules.Add("FAST BALL");
                }
            }
            if (ballType != standardRules.ballType)
            {
                // Types 1 to 6 have labels. Any other differing value, 0 included, adds nothing to
                // the list.
                if (ballType == 1)
                {
                    rules.Add("BLOCK BALL");
                }
                else if (ballType == 2)
                {
                    rules.Add("RUGBY BALL");
                }
                else if (ballType == 3)
                {
                    rules.Add("STAR BALL");
                }
                else if (ballType == 4)
                {
                    rules.Add("SPIKE BALL");
                }
                else if (ballType == 5)
                {
                    rules.Add("WOBBLE BALL");
                }
                else if (ballType == 6)
                {
                    rules.Add("MAGNET BALL");
                }
            }
            if (ballCount != standardRules.ballCount)
            {
                rules.Add(string.Format("{0} BALLS", ballCount));
            }
            if (playerSize != standardRules.playerSize)
            {
                // playerSize is an int, so any value below 1 reads as small and 1 or more as
                // large.
                if (playerSize < 1)
                {
                    rules.Add("SMALL PLAYERS");
                }
                else
                {
                    rules.Add("LARGE PLAYERS");
                }
            }
            if (playerSpeed != standardRules.playerSpeed)
            {
                if (playerSpeed == 0)
                {
                    rules.Add("SLOW PLAYERS");
                }
                else
                {
                    rules.Add("FAST PLAYERS");
                }
            }
            if (kick != standardRules.kick)
            {
                // A kick value of 1 reads ONLY NORMAL KICK, and any other differing value reads NO
                // KICK. Tether below follows the same pattern.
                if (kick == 1)
                {
                    rules.Add("ONLY NORMAL KICK");
                }
                else
                {
                    rules.Add("NO KICK");
                }
            }
            if (tether != standardRules.tether)
            {
                if (tether == 1)
                {
                    rules.Add("ONLY NORMAL TETHER");
                }
                else
                {
                    rules.Add("NO TETHER");
                }
            }

            return rules;
        }
    }

    /// <summary>
    /// Base for one selectable option. name is the item text shown by the matching menu option, and
    /// lookups compare it ignoring case.
    /// </summary>
    public class Rule
    {
        public string name;
    }

    [Serializable] public class RuleInt : Rule
    {
        public int value;
    }

    [Serializable] public class RuleFloat : Rule
    {
        public float value;
    }

    [Serializable] public class RuleBool : Rule
    {
        public bool value;
    }

    /// <summary>
    /// Names a complete rule set by the menu item text of each setting rather than by values. This
    /// is also the form written to and read from the save file.
    /// </summary>
    [Serializable] public class Preset
    {
        public string name;

        public string winScore;
        public string gameTime;
        public string gravity;
        public string shields;
        public string confined;
        public string playerSize;
        public string ballSize;
        public string kick;
        public string tether;
        public string winBy2;
        public string ballSpeed;
        public string playerSpeed;
        public string ballType;
        public string timeSpeed;
        public string ballCount;
        public string cameraAngle;
        public string anonMode;
    }

    //Menu
    private Menu menuManager;

    private Game game;

    private GameObject selectionsObject;
    private GameObject presetObject;
    private GameObject modeObject;
    private GameObject winScoreObject;
    private GameObject gameTimeObject;
    private GameObject gravityObject;
    private GameObject shieldsObject;
    private GameObject confinedObject;
    private GameObject playerSizeObject;
    private GameObject ballSizeObject;
    private GameObject kickObject;
    private GameObject tetherObject;
    private GameObject winBy2Object;
    private GameObject ballSpeedObject;
    private GameObject playerSpeedObject;
    private GameObject ballTypeObject;
    private GameObject timeSpeedObject;
    private GameObject ballCountObject;
    private GameObject cameraAngleObject;
    private GameObject anonModeObject;

    /// <summary>
    /// Per-setting tables that pair option texts with values. ConvertPresetToRules looks up a value
    /// by name, and ConvertRulesToPreset looks up a name by value and takes the first match. Each
    /// value should therefore appear under only one name, so that the round trip lands on the same
    /// option.
    /// </summary>
    public List<RuleInt> winScore;
    public List<RuleFloat> gameTime;
    public List<RuleInt> gravity;
    public List<RuleFloat> shields;
    public List<RuleBool> confined;
    public List<RuleInt> playerSize;
    public List<RuleFloat> ballSize;
    public List<RuleInt> kick;
    public List<RuleInt> tether;
    public List<RuleBool> winBy2;
    public List<RuleInt> ballSpeed;
    public List<RuleInt> playerSpeed;
    public List<RuleInt> ballType;
    public List<RuleFloat> timeSpeed;
    public List<RuleInt> ballCount;
    public List<RuleFloat> cameraAngle;
    public List<RuleBool> anonMode;

    /// <summary>
    /// Named presets. The first entry is the default applied at Start and also the standard that
    /// differences are measured against.
    /// </summary>
    public List<Preset> presets;

    /// <summary>
    /// The user's own preset. SetPreset with Custom does nothing while this is null.
    /// </summary>
    private Preset customPreset;

    //Current rules
    public Rules CurrentRules { get; set; }

    /// <summary>
    /// Set only while the main menu scene is loaded, because Update needs the option objects that
    /// OnSceneLoaded finds there.
    /// </summary>
    bool sceneIsMainMenu;

    /// <summary>
    /// Starts from a copy of presets[0], so CurrentRules holds the default values until a menu or
    /// preset changes them. Load then replaces the null customPreset with the saved one when a
    /// readable file exists.
    /// </summary>
    void Start()
    {
        menuManager = GameObject.Find("Menu Manager").GetComponent<Menu>();
        
        CurrentRules = new Rules();
        CurrentRules.Replace(ConvertPresetToRules(presets[0]));
        customPreset = null;
        Load();
    }

    public override void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        // Cleared first, so that after leaving the main menu Update stops touching option objects
        // that belonged to the previous scene.
        sceneIsMainMenu = false;
        if (scene.name == "Main Menu")
        {
            sceneIsMainMenu = true;

            presetObject = GameObject.Find("Preset Option");
            presetObject.GetComponent<OptionController>().SetItem(CurrentRules.presetName);
            // Selecting the item and then calling SetPreset reapplies that preset's stored values,
            // so CurrentRules matches its name when the menu opens.
            SetPreset(CurrentRules.presetName);

            modeObject = GameObject.Find("Mode Option");
            // The mode option shows the preset name followed by MODE. The stage select branch of
            // Update reads it back by its first word.
            modeObject.GetComponent<OptionController>().SetItem(CurrentRules.presetName + " MODE");

            winScoreObject = GameObject.Find("Win Score Option");
            gameTimeObject = GameObject.Find("Game Time Option");
            gravityObject = GameObject.Find("Gravity Option");
            shieldsObject = GameObject.Find("Shield Option");
            confinedObject = GameObject.Find("Confined Option");
            playerSizeObject = GameObject.Find("Player Size Option");
            ballSizeObject = GameObject.Find("Ball Size Option");
            kickObject = GameObject.Find("Kick Option");
            tetherObject = GameObject.Find("Tether Option");
            winBy2Object = GameObject.Find("Win By 2 Option");
            ballSpeedObject = GameObject.Find("Ball Speed Option");
            playerSpeedObject = GameObject.Find("Player Speed Option");
            ballTypeObject = GameObject.Find("Ball Type Option");
            timeSpeedObject = GameObject.Find("Time Speed Option");
            ballCountObject = GameObject.Find("Ball Count Option");
            cameraAngleObject = GameObject.Find("Camera Angle Option");
            anonModeObject = GameObject.Find("Anon Mode Option");

            // Re-adds the Custom entry, since a freshly loaded menu only has the built-in presets,
            // and selects the active preset again, which may be Custom.
            if (customPreset != null)
            {
                presetObject.GetComponent<OptionController>().AddItemToBeginning("Custom");
                modeObject.GetComponent<OptionController>().AddItemToBeginning("Custom Mode");
                presetObject.GetComponent<OptionController>().SetItem(CurrentRules.presetName);
                modeObject.GetComponent<OptionController>().SetItem(CurrentRules.presetName + " MODE");
            }

            // Pushes the resolved values to every setting option, so the widgets show CurrentRules
            // rather than their scene defaults.
            SetMenuSelections();
            
        }
    }

    /// <summary>
    /// Runs the rule sync every frame on the main menu. The options are read and CurrentRules takes
    /// their values. The code then decides whether the player edited a setting, picked another
    /// preset or picked a mode, and finally writes the settled values back.
    /// </summary>
    void Update()
    {
        if (sceneIsMainMenu)
        {
            // Kept from before this frame's read, so a change of preset can be told apart from a
            // change to a single setting.
            string oldPreset = CurrentRules.presetName;
            var newSelections = new Preset
            {
                name = presetObject.GetComponent<OptionController>().GetItem(),

                winScore = winScoreObject.GetComponent<OptionController>().GetItem(),
                gameTime = gameTimeObject.GetComponent<OptionController>().GetItem(),
                gravity = gravityObject.GetComponent<OptionController>().GetItem(),
                shields = shieldsObject.GetComponent<OptionController>().GetItem(),
                confined = confinedObject.GetComponent<OptionController>().GetItem(),
                playerSize = playerSizeObject.GetComponent<OptionController>().GetItem(),
                ballSize = ballSizeObject.GetComponent<OptionController>().GetItem(),
                kick = kickObject.GetComponent<OptionController>().GetItem(),
                tether = tetherObject.GetComponent<OptionController>().GetItem(),
                winBy2 = winBy2Object.GetComponent<OptionController>().GetItem(),
                ballSpeed = ballSpeedObject.GetComponent<OptionController>().GetItem(),
                playerSpeed = playerSpeedObject.GetComponent<OptionController>().GetItem(),
                ballType = ballTypeObject.GetComponent<OptionController>().GetItem(),
                timeSpeed = timeSpeedObject.GetComponent<OptionController>().GetItem(),
                ballCount = ballCountObject.GetComponent<OptionController>().GetItem(),
                cameraAngle = cameraAngleObject.GetComponent<OptionController>().GetItem(),
                anonMode = anonModeObject.GetComponent<OptionController>().GetItem()

            };
            // presetName now comes from the preset option, so it differs from oldPreset only when
            // the player picked another preset this frame.
            CurrentRules.Replace(ConvertPresetToRules(newSelections));

            // FindPreset searches only the presets list, so when oldPreset names no entry there,
            // compPreset is null and the switch below is skipped.
            Preset compPreset = FindPreset(oldPreset);
            // Switches to Custom when a named preset's values no longer match. If the preset
            // option still shows a named preset but a setting option was changed, Equals fails
            // against that preset. The Custom item is then added in front of both options and
            // selected, and the edited values are stored as customPreset. Picking another preset
            // instead leaves the old values in place, so Equals succeeds and the else branch
            // applies the new preset.
            if (!CurrentRules.presetName.Equals("Custom") && compPreset != null && !CurrentRules.Equals(ConvertPresetToRules(compPreset)))
            {
                CurrentRules.presetName = "Custom";
                presetObject.GetComponent<OptionController>().AddItemToBeginning(CurrentRules.presetName);
                presetObject.GetComponent<OptionController>().SetItem(CurrentRules.presetName);
                modeObject.GetComponent<OptionController>().AddItemToBeginning(CurrentRules.presetName + " Mode");
                modeObject.GetComponent<OptionController>().SetItem(CurrentRules.presetName + " Mode");
                customPreset = ConvertRulesToPreset(CurrentRules);
            }
            else
            {
                // When nothing was edited, the Rules screen lets the preset option drive. A named
                // preset reloads its stored values, overwriting whatever the setting options
                // showed.
                if (menuManager.State == Menu.MenuState.Rules)
                {
                    if (presetObject.GetComponent<OptionController>().GetItem() != "Custom")
                    {
                        SetPreset(presetObject.GetComponent<OptionController>().GetItem());
                    }
                    else
                    {
                        // While Custom is already active, the current option values become the new
                        // customPreset before it is reapplied, so edits to Custom are kept rather
                        // than reverted. On the frame the player first switches to Custom from a
                        // named preset, the stored customPreset is loaded instead.
                        if (oldPreset == "Custom")
                        {
                            newSelections.name = "Custom";
                            customPreset = newSelections;
                        }
                        SetPreset("Custom");
                    }
                    // Keeps the mode option naming the same preset as the preset option.
                    modeObject.GetComponent<OptionController>().SetItem(CurrentRules.presetName + " Mode");
                }
                else if (menuManager.State == Menu.MenuState.StageSelect)
                {
                    // On the stage select screen the mode option drives instead. Its item text is
                    // split at spaces and only the first word is used as the preset name, so
                    // Custom Mode gives Custom.
                    if (modeObject.GetComponent<OptionController>().GetItem().Split(' ')[0] != "Custom")
                    {
                        SetPreset(modeObject.GetComponent<OptionController>().GetItem().Split(' ')[0]);
                    }
                    else
                    {
                        SetPreset("Custom");
                    }
                    // Mirrors the resolved preset back into the preset option so both widgets
                    // agree.
                    presetObject.GetComponent<OptionController>().SetItem(CurrentRules.presetName);
                }

                // Writes the settled CurrentRules back, so the setting options show the values of
                // whichever preset was applied.
                SetMenuSelections();
            }
        }
    }

    /// <summary>
    /// Joins the current rules' differences from presets[0] with delimiter between entries and none
    /// after the last. For example, the entries 3 GOALS and CONFINED give 3 GOALS, a newline, then
    /// CONFINED, and no differences give an empty string.
    /// </summary>
    public string GetDifferencesToStandard(string delimiter = "\n")
    {
        string differences = string.Empty;
        var differencesList = CurrentRules.GetDifferencesToStandard(ConvertPresetToRules(presets[0]));
        for (int i = 0; i < differencesList.Count; i++)
        {
            string line = differencesList[i] + delimiter;
            if (i == differencesList.Count - 1)
                line = differencesList[i];
            differences += line;
        }
        return differences;
    }

    /// <summary>
    /// Maps each current value back to its option text through ConvertRulesToPreset and selects
    /// that item in the matching option widget.
    /// </summary>
    private void SetMenuSelections()
    {
        Preset preset = ConvertRulesToPreset(CurrentRules);

        winScoreObject.GetComponent<OptionController>().SetItem(preset.winScore);
        gameTimeObject.GetComponent<OptionController>().SetItem(preset.gameTime);
        gravityObject.GetComponent<OptionController>().SetItem(preset.gravity);
        shieldsObject.GetComponent<OptionController>().SetItem(preset.shields);
        confinedObject.GetComponent<OptionController>().SetItem(preset.confined);
        playerSizeObject.GetComponent<OptionController>().SetItem(preset.playerSize);
        ballSizeObject.GetComponent<OptionController>().SetItem(preset.ballSize);
        kickObject.GetComponent<OptionController>().SetItem(preset.kick);
        tetherObject.GetComponent<OptionController>().SetItem(preset.tether);
        winBy2Object.GetComponent<OptionController>().SetItem(preset.winBy2);
        ballSpeedObject.GetComponent<OptionController>().SetItem(preset.ballSpeed);
        playerSpeedObject.GetComponent<OptionController>().SetItem(preset.playerSpeed);
        ballTypeObject.GetComponent<OptionController>().SetItem(preset.ballType);
        timeSpeedObject.GetComponent<OptionController>().SetItem(preset.timeSpeed);
        ballCountObject.GetComponent<OptionController>().SetItem(preset.ballCount);
        cameraAngleObject.GetComponent<OptionController>().SetItem(preset.cameraAngle);
        anonModeObject.GetComponent<OptionController>().SetItem(preset.anonMode);
    }

    /// <summary>
    /// Reads every setting option into a Preset without a name, so its name field stays null.
    /// </summary>
    private Preset GetMenuSelections()
    {
        var selections = new Preset
        {
            winScore = winScoreObject.GetComponent<OptionController>().GetItem(),
            gameTime = gameTimeObject.GetComponent<OptionController>().GetItem(),
            gravity = gravityObject.GetComponent<OptionController>().GetItem(),
            shields = shieldsObject.GetComponent<OptionController>().GetItem(),
            confined = confinedObject.GetComponent<OptionController>().GetItem(),
            playerSize = playerSizeObject.GetComponent<OptionController>().GetItem(),
            ballSize = ballSizeObject.GetComponent<OptionController>().GetItem(),
            kick = kickObject.GetComponent<OptionController>().GetItem(),
            tether = tetherObject.GetComponent<OptionController>().GetItem(),
            winBy2 = winBy2Object.GetComponent<OptionController>().GetItem(),
            ballSpeed = ballSpeedObject.GetComponent<OptionController>().GetItem(),
            playerSpeed = playerSpeedObject.GetComponent<OptionController>().GetItem(),
            ballType = ballTypeObject.GetComponent<OptionController>().GetItem(),
            timeSpeed = timeSpeedObject.GetComponent<OptionController>().GetItem(),
            ballCount = ballCountObject.GetComponent<OptionController>().GetItem(),
            cameraAngle = cameraAngleObject.GetComponent<OptionController>().GetItem(),
            anonMode = anonModeObject.GetComponent<OptionController>().GetItem()
        };
        return selections;
    }

    /// <summary>
    /// A null or empty name, or a name with no matching preset, leaves CurrentRules unchanged.
    /// Custom reads customPreset, which may still be null, and every other name is looked up in
    /// presets ignoring case.
    /// </summary>
    private void SetPreset(string presetName)
    {
        if (!string.IsNullOrEmpty(presetName))
        {
            Preset preset = presetName == "Custom" ? customPreset : FindPreset(presetName);
            if (preset != null)
            {
                CurrentRules.Replace(ConvertPresetToRules(preset));
            }
        }
    }

    private Preset FindPreset(string presetName)
    {
        // Returns the first preset whose name matches ignoring case, or null when none does.
        return presets.Find(p => p.name.Equals(presetName, StringComparison.OrdinalIgnoreCase));
    }

    /// <summary>
    /// Builds Rules by finding, in each setting's list, the entry whose name equals the preset's
    /// text ignoring case, and taking its value. presetName is copied unchanged. Every text in the
    /// preset must exist in its list.
    /// </summary>
    private Rules ConvertPresetToRules(Preset preset)
    {
        var rules = new Rules
        {
            presetName = preset.name,
            winScore = winScore.Find(r => r.name.Equals(preset.winScore, StringComparison.OrdinalIgnoreCase)).value,
            gameTime = gameTime.Find(r => r.name.Equals(preset.gameTime, StringComparison.OrdinalIgnoreCase)).value,
            gravity = gravity.Find(r => r.name.Equals(preset.gravity, StringComparison.OrdinalIgnoreCase)).value,
            shields = shields.Find(r => r.name.Equals(preset.shields, StringComparison.OrdinalIgnoreCase)).value,
            confined = confined.Find(r => r.name.Equals(preset.confined, StringComparison.OrdinalIgnoreCase)).value,
            playerSize = playerSize.Find(r => r.name.Equals(preset.playerSize, StringComparison.OrdinalIgnoreCase)).value,
            ballSize = ballSize.Find(r => r.name.Equals(preset.ballSize, StringComparison.OrdinalIgnoreCase)).value,
            kick = kick.Find(r => r.name.Equals(preset.kick, StringComparison.OrdinalIgnoreCase)).value,
            tether = tether.Find(r => r.name.Equals(preset.tether, StringComparison.OrdinalIgnoreCase)).value,
            winBy2 = winBy2.Find(r => r.name.Equals(preset.winBy2, StringComparison.OrdinalIgnoreCase)).value,
            ballSpeed = ballSpeed.Find(r => r.name.Equals(preset.ballSpeed, StringComparison.OrdinalIgnoreCase)).value,
            playerSpeed = playerSpeed.Find(r => r.name.Equals(preset.playerSpeed, StringComparison.OrdinalIgnoreCase)).value,
            ballType = ballType.Find(r => r.name.Equals(preset.ballType, StringComparison.OrdinalIgnoreCase)).value,
            timeSpeed = timeSpeed.Find(r => r.name.Equals(preset.timeSpeed, StringComparison.OrdinalIgnoreCase)).value,
            ballCount = ballCount.Find(r => r.name.Equals(preset.ballCount, StringComparison.OrdinalIgnoreCase)).value,
            cameraAngle = cameraAngle.Find(r => r.name.Equals(preset.cameraAngle, StringComparison.OrdinalIgnoreCase)).value,
            anonMode = anonMode.Find(r => r.name.Equals(preset.anonMode, StringComparison.OrdinalIgnoreCase)).value
        };
        return rules;
    }

    /// <summary>
    /// Reverse of ConvertPresetToRules. Each value is matched exactly against the list values and
    /// the name of the first matching entry is used, so each value must appear in its list.
    /// </summary>
    private Preset ConvertRulesToPreset(Rules rules)
    {
        var preset = new Preset
        {
            name = rules.presetName,
            winScore = winScore.Find(r => r.value.Equals(rules.winScore)).name,
            gameTime = gameTime.Find(r => r.value.Equals(rules.gameTime)).name,
            gravity = gravity.Find(r => r.value.Equals(rules.gravity)).name,
            shields = shields.Find(r => r.value.Equals(rules.shields)).name,
            confined = confined.Find(r => r.value.Equals(rules.confined)).name,
            playerSize = playerSize.Find(r => r.value.Equals(rules.playerSize)).name,
            ballSize = ballSize.Find(r => r.value.Equals(rules.ballSize)).name,
            kick = kick.Find(r => r.value.Equals(rules.kick)).name,
            tether = tether.Find(r => r.value.Equals(rules.tether)).name,
            winBy2 = winBy2.Find(r => r.value.Equals(rules.winBy2)).name,
            ballSpeed = ballSpeed.Find(r => r.value.Equals(rules.ballSpeed)).name,
            playerSpeed = playerSpeed.Find(r => r.value.Equals(rules.playerSpeed)).name,
            ballType = ballType.Find(r => r.value.Equals(rules.ballType)).name,
            timeSpeed = timeSpeed.Find(r => r.value.Equals(rules.timeSpeed)).name,
            ballCount = ballCount.Find(r => r.value.Equals(rules.ballCount)).name,
            cameraAngle = cameraAngle.Find(r => r.value.Equals(rules.cameraAngle)).name,
            anonMode = anonMode.Find(r => r.value.Equals(rules.anonMode)).name
        };
        return preset;
    }

    //Save-Load
    public void Save()
    {
        // Writes customPreset as JSON to customPreset.dat in the persistent data folder, replacing
        // any earlier file.
        File.WriteAllText(Application.persistentDataPath + "/customPreset.dat", JsonUtility.ToJson(customPreset));
    }
    private void Load()
    {
        // A missing file leaves customPreset as Start set it.
        if (File.Exists(Application.persistentDataPath + "/customPreset.dat"))
        {
            Preset preset = null;
            try
            {
                preset = JsonUtility.FromJson<Preset>(File.ReadAllText(Application.persistentDataPath + "/customPreset.dat"));
            }
            catch (ArgumentException)
            {
            }
            // JSON that FromJson rejects with ArgumentException leaves preset null, so a damaged
            // file clears customPreset instead of letting the exception escape Start.
            customPreset = preset;
        }
    }

}
