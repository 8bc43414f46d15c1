/*
 * Each frame, shows the preset option's current item followed by MODE in the TextController on
 * this object, so an item X reads "X MODE". Start looks up the option and rules objects by exact
 * scene name, so those objects must exist when Start runs.
 */
using UnityEngine;

public class GameOptionsDisplayer : MonoBehaviour
{
	private TextController textController;
	private RulesManager rulesManager;
	
	private OptionController preset;
	private OptionController winScore;
	private OptionController gameTime;
	
    void Start()
    {
        textController = GetComponent<TextController>();
        preset = GameObject.Find("Preset Option").GetComponent<OptionController>();
        winScore = GameObject.Find("Win Score Option").GetComponent<OptionController>();
        gameTime = GameObject.Find("Game Time Option").GetComponent<OptionController>();
        rulesManager = GameObject.Find("Rules Manager").GetComponent<RulesManager>();
    }

    void Update()
    {
        textController.SetText(string.Format("{0} MODE", preset.GetItem()));
    }
}
