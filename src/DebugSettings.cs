/*
 * Runs a debug menu and controller options that are checked every frame. The debug canvas shows
 * while the menu is open, the JoyCon toggle is enabled only when both fixed-GUID joysticks are
 * connected, and the add-player button is enabled outside "Main Menu" and "Tutorial". In debug
 * builds, a long press of "Debug" either calls Debug.Break when debugBreak is set, or pauses time
 * and hands menu navigation to that player. A later press closes the menu and restores what was
 * saved. OnSceneLoaded records the scene name that Update checks.
 */
using System.Collections.Generic;
using System.Linq;
using Rewired;
using Rewired.Integration.UnityUI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class DebugSettings : Persistent<DebugSettings>
{
	public string version;
	public bool debugBreak;
	public bool showQuit;
	public GameObject debugCanvas;
	public Button clearDebugLog;
	public Toggle androidJoyConDemo;
	public Button addPlayer;
	private bool debug;
	private GameObject previouslySelectedObject;
	private float previousTimeScale;
	private int[] previousPlayerIds;
	private string currentSceneName;

	public bool Debugging
	{
		get
		{
			return debug;
		}
	}

	public bool AndroidJoyConDemo
	{
		get
		{
			return androidJoyConDemo.isOn;
		}
	}

	private void Update()
	{
		debugCanvas.SetActive(debug);

		Joystick leftJoyCon = ReInput.controllers.Joysticks.FirstOrDefault(j => j.hardwareTypeGuid.Equals(new System.Guid("3eb01142-da0e-4a86-8ae8-a15c2b1f2a04")));
		Joystick rightJoyCon = ReInput.controllers.Joysticks.FirstOrDefault(j => j.hardwareTypeGuid.Equals(new System.Guid("605dc720-1b38-473d-a459-67d5857aa6ea")));
		androidJoyConDemo.interactable = leftJoyCon != null && rightJoyCon != null;

		addPlayer.interactable = currentSceneName != "Main Menu" && currentSceneName != "Tutorial";

		if (Debug.isDebugBuild)
		{
			foreach (Player player in ReInput.players.AllPlayers)
			{
				if (!debug)
				{
					if (player.GetButtonLongPressDown("Debug"))
					{
						if (debugBreak)
						{
							Debug.Break();
						}
						else
						{
							debug = true;

							// Time scale, selection and input-module player ids are saved so the
							// close branch can put each of them back.
							previousTimeScale = Time.timeScale;
							// Scaled time stops here; SceneTransition counts its delay in unscaled
							// time, so that delay keeps running.
							Time.timeScale = 0;

							previouslySelectedObject = EventSystem.current.currentSelectedGameObject;
							EventSystem.current.SetSelectedGameObject(clearDebugLog.gameObject);
							clearDebugLog.OnSelect(null);

							List<int> playerIds = new List<int>() { player.id };
							RewiredStandaloneInputModule inputModule = EventSystem.current.GetComponent<RewiredStandaloneInputModule>();
							inputModule.ActivateModule();
							// Only the player who opened the menu can navigate it, until it closes.
							previousPlayerIds = inputModule.RewiredPlayerIds;
							inputModule.RewiredPlayerIds = playerIds.ToArray();
						}
					}
				}
				else
				{
					if (player.GetButtonDown("Debug"))
					{
						debug = false;

						Time.timeScale = previousTimeScale;

						EventSystem.current.SetSelectedGameObject(previouslySelectedObject);
						EventSystem.current.GetComponent<RewiredStandaloneInputModule>().RewiredPlayerIds = previousPlayerIds;
					}
				}
			}

			// With the toggle on, player 9 is given both joysticks once it holds fewer than two.
			// With the toggle off and player 9 holding more than one, players with no controller
			// are given the left joystick, and those still without one afterwards get the right
			// joystick.
			Player systemPlayer = ReInput.players.GetPlayer(9);

			if (androidJoyConDemo.isOn)
			{
				if (systemPlayer.controllers.joystickCount < 2 && leftJoyCon != null && rightJoyCon != null)
				{
					systemPlayer.controllers.ClearAllControllers();
					systemPlayer.controllers.AddController(leftJoyCon, true);
					systemPlayer.controllers.AddController(rightJoyCon, true);
				}
			}
			else
			{
				if (systemPlayer.controllers.joystickCount > 1 && leftJoyCon != null && rightJoyCon != null)
				{
					foreach (Player loopPlayer in ReInput.players.Players)
					{
						if (loopPlayer.controllers.Controllers.Count() == 0)
						{
							loopPlayer.controllers.AddController(leftJoyCon, true);
						}
					}

					foreach (Player loopPlayer in ReInput.players.Players)
					{
						if (loopPlayer.controllers.Controllers.Count() == 0)
						{
							loopPlayer.controllers.AddController(rightJoyCon, true);
						}
					}
				}
			}
		}
	}

	public override void OnSceneLoaded(Scene scene, LoadSceneMode mode)
	{
		currentSceneName = scene.name;

		// The "Main Menu" scene must contain an object named "Version" with a Text component.
		if (scene.name == "Main Menu")
		{
			GameObject.Find("Version").GetComponent<Text>().text = version;
		}
	}

	public void ClearDebugLog()
	{
		Debug.developerConsoleVisible = false;
	}

	public void AddPlayer()
	{
		GameObject.Find("Game Manager").GetComponent<Game>().AddDummyPlayer();
	}
}
