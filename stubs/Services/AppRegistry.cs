// Stands in for the app registry (appreg.php) that GUIDChecker asks for a device GUID.
using System;

namespace Services
{
    /// <summary>Answers a new GUID as plain text on every call.</summary>
    internal class AppRegistry
    {
        public Reply Handle(Request req)
        {
            return Reply.Text(200, Guid.NewGuid().ToString());
        }
    }
}
