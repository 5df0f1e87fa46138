/*
 * Plain data holder pairing an instance id with a nested Profile of string fields, with no
 * behavior of its own.
 */
using UnityEngine;

public class ProfilePackage {

    public string instanceID;
    public Profile profile;

    public class Profile
    {
        public string context_id;
        public string csl_appID;
        public string csl_userID;
        public string custom_simulation_tag;
        public string guid;
        public string roles;
        public string user_id;
    }
}
