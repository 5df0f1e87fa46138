/*
 * Tests the GameScribe logging calls. Objects j1 to j3 stay hidden until a registration reports
 * success; the session then launches under userID and the objects appear. gsRegister and
 * gsRegStrict differ only in the second argument they pass to register. Both name this object and
 * handleRegister as the place the result comes back. jot1 to jot3 each send one entry tagged with
 * a member of codes cast to int, each with a different argument list.
 */
using UnityEngine;

public class TestCallManager : MonoBehaviour
{
    public enum codes
    {
        JOT_ONE = 1001,
        JOT_TWO = 2002,
        JOT_THREE = 3003
    }

    public GameObject j1;
    public GameObject j2;
    public GameObject j3;

    public string userID = "UnityUser124";
 
    // Start is called before the first frame update
    void Start()
    {
        // All three start hidden, so none of them shows before a registration reports success.
        j1.SetActive(false);
        j2.SetActive(false);
        j3.SetActive(false);
    }

    public void gsRegister()
    {
        GameScribe.Sheet.register(
            "YOUR_GAME_KEY",
            "trace",
            "http://localhost/gamescribe/api.php",
            this.gameObject,
            "handleRegister"
        );
    }

    public void gsRegStrict()

    {
        GameScribe.Sheet.register(
            "YOUR_GAME_KEY",
            "strict",
            "http://localhost/gamescribe/api.php",
            this.gameObject,
            "handleRegister"
        );
    }

    void handleRegister(bool success)
    {
        // On false nothing happens: the session is not launched and the three objects stay hidden.
        if (success)
        {
            GameScribe.Sheet.launch(userID);

            j1.SetActive(true);
            j2.SetActive(true);
            j3.SetActive(true);
        }
    }

    void jot1()
    {
        GameScribe.Sheet.jotDown(
            (int)codes.JOT_ONE,
            "jot1",
            "Jot 1",
            true
        );
    }

    void jot2()
    {
        GameScribe.Sheet.jotDown(
            (int)codes.JOT_TWO,
            "jot2",
            2,
            "cats",
            10, 
            "5/5/15"
        );
    }

    void jot3()
    {
        GameScribe.Sheet.jotDown(
            (int)codes.JOT_THREE,
            "jot3",
            1,
            null,
            "jump to 3",
            "'single quote'"
        );
    }
}
