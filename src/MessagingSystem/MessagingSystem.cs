using System.Collections.Generic;
using UnityEngine;

namespace MessagingSystem
{
    // message object to be instantiated
    public class Message
    {
		/// <summary>
		/// A message only moves forward: from NOT_SHOWN to SHOWING to REMOVED.
		/// </summary>
		public enum Status{NOT_SHOWN, SHOWING, REMOVED};
		public Status status;

		public string showTrigger;
		public int showTriggerCount;
		public string removeTrigger;
		public int removeTriggerCount;

		public string msg;
		public string targetGameObject;

		public int id;

        /* Constructor */
        public Message(string _showTrigger, int _showTriggerCount, string _removeTrigger, int _removeTriggerCount, string _msg, string _targetGameObject)
        {
			showTrigger = _showTrigger;
			showTriggerCount = _showTriggerCount;
			removeTrigger = _removeTrigger;
			removeTriggerCount = _removeTriggerCount;
			msg = _msg;
			targetGameObject = _targetGameObject;
        }

		public void sendRemoveSignal()
		{
			// The signal name carries the message id, so each message has its own remove channel.
			Messenger.Msg.signal("removeSignal" + id, -1, id);
		}

    }

    // container to hole signal string, count int so it can be stored in registry list
    public class Signal
    {
        private int _sigCnt;
        public int SigCount
        {
            get
            {
                return _sigCnt;
            }
        }

        private string _action = "na";
        public string action
        {
            get
            {
                return _action;
            }
        }

        /// <summary>
        /// The count starts at 0 and is incremented by the registry when the signal is first set.
        /// </summary>
        public Signal( string setAction )
        {
            _action = setAction;
        }

        public int increm()
        {
            return ++_sigCnt;
        }

        public int decrem()
        {
            return --_sigCnt;
        }

    }

    // a message registry for to hold information on signals and how many times they've been activated
    public class SigReg
    {
        private List<Signal> _sigs = new List<Signal>();

        // a list of all the messages we're keeping track of in the sim
        public List<Message> messages = new List<Message>();

        /* Test message for central limit theorum sim */
        public SigReg()
        {
            // create a message for the central limit theorum
            Message msg = new Message("takeSample", 2, "takeSample", 4, "Click and hold to take sample blah blah blah blah blah blah blah blah blah.", "PopulationLabel");

            // add new message to registry
            messages.Add(msg);
        }

        // set a signal for signal registry and increments it
        public int setSignal(Signal signal)
        {
            // search for signal first
            Signal registered = _sigs.Find( x => x.action == signal.action);

            int count = -1;

            // if it's not there, add it in
            if (registered == null)
            {
                _sigs.Add(signal);
                count = signal.increm();
            }
            // if it is there, increment it by one
            else
            {
                count = registered.increm();
            }

            return count;
        }

       /// <summary>
       /// Only an exact count match fires a change, so a count that skips past its trigger never
       /// fires. When several messages match, the last one in the list is returned, though every
       /// match has its status changed.
       /// </summary>
       public Message checkRegistry(string sigAction, int sigCount)
        {
			Message returnMsg = null;
			foreach( Message m in messages )
			{

				switch( m.status )
				{
				// message not shown yet
				case Message.Status.NOT_SHOWN:
					if( m.showTrigger == sigAction && m.showTriggerCount == sigCount)
					{
						m.status = Message.Status.SHOWING;
						returnMsg = m;
					}
					break;

				// message has been shown
				case Message.Status.SHOWING:
					if( m.removeTrigger == sigAction && m.removeTriggerCount == sigCount)
					{
						m.status = Message.Status.REMOVED;
						returnMsg = m;
					}
					break;
				}
			}

			return returnMsg;
        }
    }

}
