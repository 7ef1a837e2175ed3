/*
 * Keeps per-session records for shutdown and blocking. Each SessionInfo holds one session's
 * status, pending message, start and last-activity times, and shutdown countdown.
 * SessionInfoCollection stores these records in a list, plus a hashtable mapping each session ID
 * to its list index. Shutdown sets a pending state; the first read of Message starts the
 * countdown, and reading Status after it expires reports ReadyForShutdown. The collection does no
 * locking itself; callers in Global and Header hold Application["SICLock"] around each use, and a
 * "blocked" file in the application root marks newly added sessions as Blocked.
 */
using System;
using System.Collections;
using System.Web;
using System.IO;

namespace dalbenor
{
	public class SessionInfo
	{
		private SessionStatus _status;
		private string _sMessage;
		private bool _bSelected;
		private string _sSessionID;
        private string _sUserName;
        private DateTime _dSessionStartTime;
		private DateTime _dLastActivityTime;
		private TimeSpan _dShutdownTimeout;
		private DateTime _dShutdownStarted;
		
		public SessionInfo(string psSessionID)
		{
			// since default enum value is 0, we can skip this...
			_status = SessionStatus.Active;
			_sSessionID = psSessionID;

            _dSessionStartTime = DateTime.Now;
		}
		
		public string Message
		{
			get
			{
				string retVal = "";
				if (_sMessage != null && _sMessage != "")
				{
					retVal = _sMessage + "<br>";
				}
				
				// Reading Message starts the shutdown clock: the first read after Shutdown moves
				// the status to WaitingForShutdown and records the start time, so the countdown
				// begins once the notice is shown. The header control reads this property on each
				// page load.
				if (Status == SessionStatus.ShutdownNotStarted)
				{
					Status = SessionStatus.WaitingForShutdown;
					_dShutdownStarted = DateTime.Now;
				}

				if (Status == SessionStatus.WaitingForShutdown)
				{
					retVal = retVal + "Shutdown time left: " + ShutdownTimeLeftString + ".";
				}

				// The custom message is returned once; the countdown line is rebuilt on every read
				// while waiting.
				_sMessage = null;
				
				return retVal;
			}
			
			set
			{
				_sMessage = value;
			}
		}
		 
		public void Shutdown(UInt16 piTimeout)
		{
			Status = SessionStatus.ShutdownNotStarted;
			// The timeout is whole seconds, at most 65535 (about 18 hours); Shutdown(90), for
			// example, gives a span of 1 minute 30 seconds.
			_dShutdownTimeout = new TimeSpan(0, 0, piTimeout);
		}
		
		public TimeSpan ShutdownTimeLeft
		{
			get
			{
				// With a 90-second timeout and 30 seconds since the first notice, 60 seconds
				// remain; the value turns negative once the time is up.
				TimeSpan timeLeftSpan = _dShutdownTimeout - (DateTime.Now - _dShutdownStarted);
				return timeLeftSpan;
			}
		}

		public string ShutdownTimeLeftString
		{
			get
			{
				if (Status == SessionStatus.WaitingForShutdown)
				{
					// Components are not zero-padded, so 65 seconds left reads "0:1:5".
					return String.Format("{0}:{1}:{2}", ShutdownTimeLeft.Hours.ToString(), ShutdownTimeLeft.Minutes.ToString(), ShutdownTimeLeft.Seconds.ToString());
				}
				else
				{
					return "";
				}
			}
		}

		public SessionStatus Status
		{
			get
			{
				if (_status == SessionStatus.WaitingForShutdown)
				{
					// The switch to ReadyForShutdown happens only when Status is read, so a
					// session changes state only when something asks for it.
					if (ShutdownTimeLeft.Ticks <= 0)
					{
						_status = SessionStatus.ReadyForShutdown;
					}
				}
				return _status;
			}
			
			set
			{
				_status = value;
			}
		}

		public bool Selected
		{
			get
			{
				return _bSelected;
			}

			set
			{
				_bSelected = value;
			}
		}

		public string SessionID
		{
			get
			{
				return _sSessionID;
			}
		}

        public string UserName
        {
            get
            {
                return _sUserName;
            }
            set
            {
                _sUserName = value;
            }
        }

		public string StatusString
		{
			get
			{
				switch (Status)
				{
					case SessionStatus.Active:
						return "Active";
					case SessionStatus.ShutdownNotStarted:
						return "Shutdown pending - user not notified as yet";
					case SessionStatus.WaitingForShutdown:
						return "Waiting for shut.";
					case SessionStatus.ReadyForShutdown:
						return "User has been shutdown";
					case SessionStatus.ShutdownInProgress:
						return "Shut.in progress";					
					case SessionStatus.Blocked:
						return "";
					default:
						return "[ERR STATUS]";
				}
			}
		}

		public void RefreshLastRequestTime()
		{
			_dLastActivityTime = DateTime.Now;
		}

		public DateTime LastUserActivityTime
		{
			get
			{
				return _dLastActivityTime;
			}
		}

		public string	LastUserActivityTimeString
		{
			get
			{
				return _dLastActivityTime.ToString("HH:mm:ss");
			}
		}

        public string SessionStartTimeString
        {
            get
            {
                return _dSessionStartTime.ToString("HH:mm:ss");
            }
        }
    }

    public class SessionInfoCollection : System.Collections.CollectionBase
    {
        private Hashtable _sessionIDs;

        public SessionInfo this[int piIndex]
        {
            // the readonly indexer
            get
            {
                return (SessionInfo)base.List[piIndex];
            }
        }

        public SessionInfo this[string psSessionID]
        {
            // the readonly indexer
            get
            {
                try
                {
                    // For a missing ID the hashtable returns null, unboxing it throws, and the
                    // catch turns that into a null result that callers check for.
                    int iIndex = (int)_sessionIDs[psSessionID];
                    return (SessionInfo)List[iIndex];
                }
                catch (Exception)
                {
                    return null;
                }
            }
        }

        public SessionInfoCollection()
        {
            _sessionIDs = new Hashtable();
        }

        public void AddSession(string psSessionID)
        {
            // A reused ID replaces its old entry, so the new SessionInfo starts fresh and is
            // appended at the end.
            if (_sessionIDs.ContainsKey(psSessionID))
            {
                Remove(psSessionID);
            }
            
            int i = base.List.Add(new SessionInfo(psSessionID));
            _sessionIDs.Add(psSessionID, i);

            // The block file is checked for each added session, so blocking applies to sessions as
            // they start.
            if (AppBlocked)
            {
                ((SessionInfo)base.List[i]).Status = SessionStatus.Blocked;
            }
        }

        public void Remove(string psSessionID)
        {
            // An unknown ID throws here, because its null lookup is cast to int; callers pass only
            // registered IDs.
            int i = (int)_sessionIDs[psSessionID];
            int iLast = List.Count - 1;
            // if last element is to be deleted, no need to reorder collection
            if (i == iLast)
            {
                List.RemoveAt(i);
            }
            // otherwise, move last element up, and then delete last element
            else
            {
                string sLastSessionID = ((SessionInfo)List[iLast]).SessionID;
                // Swap-remove keeps indexes dense without shifting: with [A, B, C], removing A
                // copies C to index 0, drops index 2 and remaps C to 0. List order is not
                // preserved.
                List[i] = List[iLast];
                List.RemoveAt(iLast);
                _sessionIDs[sLastSessionID] = i;
            }

            _sessionIDs.Remove(psSessionID);
        }

        private string BlockFileName
        {
            get
            {
                // The path relies on HttpContext.Current, so AppBlocked and AddSession need a
                // current context.
                return HttpContext.Current.Server.MapPath("~/blocked");
            }
        }

        public bool AppBlocked
        {
            get
            {
                return File.Exists(BlockFileName);
            }
            set
            {
                if (value)
                {
                    // File.Create returns an open stream, which is closed at once so the empty
                    // file is not left locked; File.Delete on a missing file does not throw.
                    File.Create(BlockFileName).Close();
                }
                else
                {
                    File.Delete(BlockFileName);
                }
            }
        }

        public bool IfExists(string psSessionID)
        {
            return _sessionIDs.ContainsKey(psSessionID);
        }
    }
}
