using UnityEngine;
using battle;

public class TestBattleRun : MonoBehaviour
{
	// Use this for initialization
	void Start ()
    {
        // Runs the static entry point once when the scene starts.
        TestBattle.Main();
        
    }

    // Update is called once per frame
    void Update ()
    {

	}
}
