/*
 * Holds one user's session identifiers and GameScribe settings as a record that is filled and then
 * locked. Each value can be reached through two property names that read and write the same
 * private field, so setting either one changes both. Every setter checks _locked and drops the
 * value without error once lockProfile has run. Getters keep working after the lock, and nothing
 * resets it.
 */
using UnityEngine;

namespace ObveNex
{
    public class Profile
    {
        /// <summary>
        /// Starts false; once lockProfile sets it, all sixteen setters ignore assignments.
        /// </summary>
        private bool _locked;
        private string _userID;
        private string _contextID;
        private string _appID;
        private string _simTag;
        private string _role;
        private string _cslUserID;

        // GameScribe Settings
        private string _gamescribeMode = "off"; // Can be Off or On
        /// <summary>
        /// Stays empty until it is set, while the mode field starts as the lowercase string "off".
        /// </summary>
        private string _gamescribeURL = string.Empty;

        /// <summary>
        /// Leaves the five identifier fields null until they are assigned through either name.
        /// </summary>
        public Profile()
        {
        }

        public string userID
        {
            get { return this._userID; }
            set
            {
                // A write after locking is dropped silently, so the setter gives the caller no
                // sign of whether the value was stored.
                if(this._locked==false)
                    this._userID = value;
            }
        }
        /// <summary>
        /// Second name for userID, backed by the same _userID field.
        /// </summary>
        public string user_id
        {
            get { return this._userID; }
            set
            {
                if (this._locked == false)
                    this._userID = value;
            }
        }

        // contextID
        public string contextID
        {
            get { return this._contextID; }
            set
            {
                if (this._locked == false)
                    this._contextID = value;
            }
        }

        /// <summary>
        /// Second name for contextID, sharing _contextID.
        /// </summary>
        public string context_id
        {
            get { return this._contextID; }
            set
            {
                if (this._locked == false)
                    this._contextID = value;
            }
        }
        // appID
        public string appID
        {
            get { return this._appID; }
            set
            {
                if (this._locked == false)
                    this._appID = value;
            }
        }
        /// <summary>
        /// csl_appID reads and writes the same _appID as appID.
        /// </summary>
        public string csl_appID
        {
            get { return this._appID; }
            set
            {
                if (this._locked == false)
                    this._appID = value;
            }
        }
        // simTag

        public string simTag
        {
            get { return this._simTag; }
            set
            {
                if (this._locked == false)
                    this._simTag = value;
            }
        }

        /// <summary>
        /// custom_simulation_tag and simTag share _simTag.
        /// </summary>
        public string custom_simulation_tag
        {
            get { return this._simTag; }
            set
            {
                if (this._locked == false)
                    this._simTag = value;
            }
        }
        // role

        public string role
        {
            get { return this._role; }
            set
            {
                if (this._locked == false)
                    this._role = value;
            }
        }
        /// <summary>
        /// Despite the plural name, roles holds the same single string as role.
        /// </summary>
        public string roles
        {
            get { return this._role; }
            set
            {
                if (this._locked == false)
                    this._role = value;
            }
        }
        // cslUserID
        public string cslUserID
        {
            get { return this._cslUserID; }
            set
            {
                if (this._locked == false)
                    this._cslUserID = value;
            }
        }

        /// <summary>
        /// csl_userID and cslUserID share _cslUserID.
        /// </summary>
        public string csl_userID
        {
            get { return this._cslUserID; }
            set
            {
                if (this._locked == false)
                    this._cslUserID = value;
            }
        }

        // GameScribe Mode Accessors
        public string gsMode
        {
            get { return this._gamescribeMode; }
            set
            {
                if (this._locked == false)
                    this._gamescribeMode = value;
            }
        }

        /// <summary>
        /// gsMode and gameScribeMode share one field, so the "off" default shows through both
        /// names.
        /// </summary>
        public string gameScribeMode
        {
            get { return this._gamescribeMode; }
            set
            {
                if (this._locked == false)
                    this._gamescribeMode = value;
            }
        }

        // GameScribe URL Accessors

        public string gsURL
        {
            get { return this._gamescribeURL; }
            set
            {
                if (this._locked == false)
                    this._gamescribeURL = value;
            }
        }

        /// <summary>
        /// gsURL and gameScribeURL share _gamescribeURL.
        /// </summary>
        public string gameScribeURL
        {
            get { return this._gamescribeURL; }
            set
            {
                if (this._locked == false)
                    this._gamescribeURL = value;
            }
        }

        /// <summary>
        /// One-way: no member clears _locked, so values set before this call stay fixed for the
        /// life of the object.
        /// </summary>
        public void lockProfile()
        {
            this._locked = true;
        }
    }

}
