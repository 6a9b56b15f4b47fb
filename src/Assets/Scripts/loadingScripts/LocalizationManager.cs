/*
 * Picks localized text for the active scene. Awake publishes the component as the static Instance.
 * Start fills the optional message label from a key built from the scene name, then sets str to a
 * scene-specific line, falling back to the "Well done!" key. ResetValueStr later replaces str with
 * a per-scene hint and returns it. Every text comes from LanguageController.Instance.GetString, so
 * that instance must exist by Start.
 */
using UnityEngine;
using timetrap.domain;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LocalizationManager : MonoBehaviour {

	/// <summary>
	/// Assigned in Awake; if several of these exist, whichever one awakes last is stored.
	/// </summary>
	public static LocalizationManager Instance;
	/// <summary>
	/// Optional; when it is unassigned, Start leaves the label alone.
	/// </summary>
	public Text message;
    /// <summary>
    /// Holds the most recently chosen string; Start and ResetValueStr both overwrite it.
    /// </summary>
    public string str;

	// Use this for initialization
	void Awake () {
		Instance = this;
	}
	
	void Start () {
        // The scene name serves both as the prefix of the message key and as the switch value. For
        // example, a scene "corridor" requests "corridormessage".
        string tag = SceneManager.GetActiveScene().name;
        
        if(message != null)
            message.text = LanguageController.Instance.GetString(tag + "message");

        // Only four scene names get their own line here. Every other scene, including those listed
        // in ResetValueStr, gets the "Well done!" key.
        switch (tag)
        {                           
            case ("Level01hidden"):
                str = LanguageController.Instance.GetString("Unlock the door with the key");
            break;
            case ("fuse02"):
                str = LanguageController.Instance.GetString("Use the master-switch");
            break;
            case ("office012"):
                str = LanguageController.Instance.GetString("Open the container with the keys");
            break;
            case ("Thron"):
                str = LanguageController.Instance.GetString("Return the Heart of Eternity");
            break;
            default:
                str = LanguageController.Instance.GetString("Well done!");
            break;
        }
        Debug.Log("Get string " + str);
	}

	/// <summary>
	/// Matches on the exact scene name, and several scenes share a key, such as "Catacomb" and
	/// "FRINGE1". "Level01hidden" and "office012" get different text here than in Start, and
	/// unlisted scenes get the "Well done!" key.
	/// </summary>
	public string ResetValueStr()
	{
        switch (SceneManager.GetActiveScene().name)
        {                           
            case ("View1"):
                str = LanguageController.Instance.GetString("Come up to the door");
            break;
            case ("Level01hidden"):
                str = LanguageController.Instance.GetString("Enter the tunnel behind the door");
            break;
            case ("Catacomb"):
                str = LanguageController.Instance.GetString("Check the box");
            break;                            
            case ("corridor"):
                str = LanguageController.Instance.GetString("Here's the office door");
            break;                      
            case ("office01an"):
                str = LanguageController.Instance.GetString("Take a closer look under the window");
            break;                                            
            case ("Saferoom011"):
                str = LanguageController.Instance.GetString("Search through the roots");
            break;                                                     
            case ("Saferoom012"):
                str = LanguageController.Instance.GetString("See what's inside the safe");
            break;                               
            case ("corridor22"):
                str = LanguageController.Instance.GetString("Proceed to the next room");
            break;                                             
            case ("corridor23"):
                str = LanguageController.Instance.GetString("Return to the office");
            break;                            
            case ("corridor24"):
                str = LanguageController.Instance.GetString("Go back to the room with the safe");
            break;                                                     
            case ("Saferoom02"):
                str = LanguageController.Instance.GetString("Take a close look at the breach in the wall");
            break;                                       
            case ("secretroom"):
                str = LanguageController.Instance.GetString("This is where we go into the Secret Room");
            break;                                                  
            case ("corridor3"):
                str = LanguageController.Instance.GetString("Leave the building");
            break;                                                        
            case ("FRINGE1"):
                str = LanguageController.Instance.GetString("Check the box");
            break;                                                               
            case ("FRINGE2"):
                str = LanguageController.Instance.GetString("Search through TVs");
            break;                                                     
            case ("End"):
                str = LanguageController.Instance.GetString("Find Keeper's Sarcophagus");
            break;
            case ("Roadview1"):
                str = LanguageController.Instance.GetString("Check the motorbike");
            break;
            case ("Roadview2"):
                str = LanguageController.Instance.GetString("Let's come closer to the house");
            break;
            case ("Homeoutside"):
                str = LanguageController.Instance.GetString("The house is open");
            break;
            case ("Roadend1"):
                str = LanguageController.Instance.GetString("Let's check the site of the tragedy");
            break;                            
            case ("Roadend2"):
                str = LanguageController.Instance.GetString("Let's try to get into archives");
            break;                      
            case ("Roadend3"):
                str = LanguageController.Instance.GetString("Let's go further on the road");
            break;                                             
            case ("office012"):
                str = LanguageController.Instance.GetString("Time leap will occur when the module is activated");
            break;                      
            case ("Last_point_plane"):
                str = LanguageController.Instance.GetString("Let's observe the crash site");
            break;                                  
            case ("Last_point_funnel"):
                str = LanguageController.Instance.GetString("Let's observe the bulldozer");
            break;
            default:
                str = LanguageController.Instance.GetString("Well done!");
            break;
        }
        // Logs the chosen value through the debug helper before returning it.
        NortevikUtils.NortevikDebugOut("TIMETRAP LocalizationManager : ResetValueStr - " + str);

             

        return str;
	}
}
