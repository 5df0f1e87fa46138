/*
 * Gives one ID per device install, built once and then kept in PlayerPrefs under "ID". Each call
 * builds a fresh candidate from system language and platform, plus three hex parts: seconds since
 * the fixed epoch in the code, Time.time in microseconds, and a random number below one billion.
 * If an ID is already stored, it is returned instead, so the candidate matters only on the first
 * call.
 */
using UnityEngine;

public class UniqueIDGenerator : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public static string GetUniqueID()
    {
        const string Key = "ID";
        System.Random random = new System.Random();
        System.DateTime epochStart = new System.DateTime(1970, 1, 1, 8, 0, 0, System.DateTimeKind.Utc);
        double timestamp = (System.DateTime.UtcNow - epochStart).TotalSeconds;
        string uniqueID = Application.systemLanguage +
                            "-" + Application.platform +
                            "-" + string.Format("{0:X}", System.Convert.ToInt32(timestamp)) +
                            "-" + string.Format("{0:X}", System.Convert.ToInt64(Time.time * 1000000)) +
                            "-" + string.Format("{0:X}", random.Next(1000000000));

        // The candidate is logged even when the stored ID replaces it below.
        Debug.Log("Generated Unique ID: " + uniqueID);

        if (PlayerPrefs.HasKey(Key))
        {
            uniqueID = PlayerPrefs.GetString(Key);
        }
        else
        {
            PlayerPrefs.SetString(Key, uniqueID);
            // Save writes the new key out at once rather than waiting for the application to quit.
            PlayerPrefs.Save();
        }

        return uniqueID;
    }
}
