/*
 * Keeps public item arrays and a ten-slot note table whose first four entries get fixed text at
 * start and again every frame.
 */
using UnityEngine;

public class Inventory : MonoBehaviour
{
	
	public InventoryItem InventoryList;
	public string[] ItemName;
    public Texture2D[] IconTexture;
	public string [] ItemEffect;
    public string[] Note;

	// Use this for initialization
	void Start () {
        // Allocated here because SetNotes indexes into it; slots 4 to 9 stay null.
        Note = new string[10];
        SetNotes();
	}
	
	// Update is called once per frame
	void Update () {
        // Each frame this restores entries 0 to 3 if other code changed them.
        SetNotes();
	}
    void SetNotes()
    {
        Note[0] = "Gold is not all that glitters.";

        Note[1] =
@"To whomever finds this note:

There are too many of them! They caught me and threw me in this rotten prison. I don't know how long I have left before they finish me. In case you do get out, give my warmest regards to my beloved wife, Gemma.";
        Note[2] =
@"Gresh,

Watch out for the Red Fangs.
They are close.";
        Note[3] =
@"Fourth message. I wrote it myself.";
    }
}
