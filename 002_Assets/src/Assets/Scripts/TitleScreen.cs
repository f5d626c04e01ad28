/*
 * Runs the title screen: each frame it may spawn a floating quote popup, and OnGUI draws buttons
 * that load named scenes.
 */
using UnityEngine;
using Boo.Lang;
[System.Serializable]
public class TitleScreen:MonoBehaviour
{
	public GUISkin gui_skin;
	public Transform popup;
	protected readonly string[] QUOTES = new System.String[] { "Brutus, you are asleep!", "You dare call us demons?", "Why do you value this 'existence'?", "I never asked for your help!", "Can there be peace with them?", "Keep pushing and you'll wreck everything!", "You're gambling with our souls.", "That feeling of carving worlds!", "The Nightmares grow impatient.", "All we ask is a token.", "Let me give you a mighty dream!", "I remember my homeland's end...", "You think you can shred this world?", "Forge that thought into a blade.", "The land itself listens to you.", "The Gateless Gate is our last hope.", "If it's just void, why does it hate us?", "I must stand there, at the world's edge...", "Was I ever human? I don't remember.", "Their footsteps turn sunshine into murk." };
	public void  Start (){
    }

    public void Update (){
        // The integer Random.Range excludes its upper bound, so this picks from 0 to 98 and fires
        // on about one frame in 99.
        if (Random.Range(0, 99) == 0){
            var quote = QUOTES[Random.Range(0, QUOTES.Length)];
            // x is capped at 0.7 and y lies between 0 and 0.25; for example, Random.value 0.9
            // gives x = 0.7.
            var pos = new Vector3(Mathf.Min(Random.value, 0.7f), Random.value / 4);
            // The GUIText component on the new copy receives the quote and a cyan color.
            var popper = Instantiate(popup, pos, Quaternion.identity) as Transform;
            popper.guiText.text = quote;
            popper.guiText.color = Color.cyan;
        }
    }

    public void OnGUI (){
        // Each button returns true on the frame it is clicked, which loads the scene with that
        // name.
        GUI.skin = gui_skin;
        if (GUI.Button(new Rect(200, 400, 200, 50), "Latest Gameplay Prototype")){
            Application.LoadLevel("New Main");
        }
        if (GUI.Button(new Rect(200, 475, 200, 50), "Game Mechanics Testbed")){
            Application.LoadLevel("Testbed");
        }

        if (GUI.Button(new Rect(400, 400, 200, 50), "Random Level Demo (Old)")){
            Application.LoadLevel("World");
        }
        if (GUI.Button(new Rect(400, 475, 200, 50), "World Map (mockup)")){
            Application.LoadLevel("Overworld");
        }
        if (GUI.Button(new Rect(400, 525, 200, 50), "Random w/Mouse Control (buggy experiment)")){
            Application.LoadLevel("Main Game Using Mouse");
        }
    }
}
