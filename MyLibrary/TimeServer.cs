using System;
using System.Windows.Forms;

namespace MyLibrary
{
	public class TimeServer
	{
		public const int MAX_TIME_CLIENTS = 100;		

		public TimeServer()
		{
			tickTock = new Timer();
			tickTock.Interval = 5000;
			// The timer ticks from construction, but nothing is broadcast until StartServer
			// attaches BroadcastManager.
			tickTock.Start();
			_numClients = 0;
		}
		public void StartServer()
		{
			// Start time of server is NOW!
			_startTime = new DateTime();
			_startTime = DateTime.Now;
			
			// update all clients with starting time, 
			// provided there are clients
			if (_numClients > 0)
			{
				for (int i = 0; i < _numClients; i++)
				{
					Clientel[i].lastTickTime = DateTime.Now;
				}
			}

			// add method for broadcasting methods
			tickTock.Tick += new EventHandler(BroadcastManager);
		}
		public void StopServer()
		{
			// remove broadcast tick tock
			tickTock.Tick -= new EventHandler(BroadcastManager);

			_timeServiceEventsFiring = false;
		}
		public bool ServiceRunning
		{
			get {return _timeServiceEventsFiring;}
		}
		public void BroadcastManager(object timerOb, EventArgs eArgs)
		{		
			// set internal flags and fail fast
			_timeServiceEventsFiring = true;
			if (_numClients == 0){return;}

			// gets the current time for this broadcast
			DateTime currentTime = new DateTime();					
			currentTime = DateTime.Now;
						
			// loops through clients and broadcasts the time
			for (int xx = 0; xx < _numClients; xx++)
			{
				// takes the time since the last tick
				TimeSpan sinceLastTickTime = currentTime - Clientel[xx].lastTickTime;				
				// The check is strictly greater, so a client fires on the first timer tick after
				// its interval has fully passed.
				if (sinceLastTickTime.TotalMilliseconds > Clientel[xx].Interval.TotalMilliseconds)
				{
					// broadcast Time Data if there is a subscriber
					if (Clientel[xx].Subscriber != null)
					{
					Clientel[xx].Subscriber(this,null);
					// The next callback is timed from this broadcast's time, so intervals are
					// measured from the tick that fired, not from when they were due.
					Clientel[xx].lastTickTime = currentTime;
					}
					else
					{
					// Parks a slot with no subscriber. With lastTickTime at DateTime.MaxValue,
					// currentTime minus it is negative, so the check above never passes for this
					// slot again.
					Clientel[xx].Interval = new TimeSpan(0,0,0,0,Int32.MaxValue);
					Clientel[xx].lastTickTime = DateTime.MaxValue;
					}	
				}
			}
		}
		public void AddClient(EventHandler client, int Interval)
		{
			// don't add if there is no room, fail fast
			if (_numClients >= MAX_TIME_CLIENTS){return;}


			// update main Tick Tock if applicable
			if (Interval < tickTock.Interval) {tickTock.Interval = Interval;}
			
			// creates the time span related to that client
			DateTime timeOfAdd = new DateTime();
			timeOfAdd = DateTime.Now;
			// Interval is in milliseconds; for example, 250 gives a 250 ms span.
			TimeSpan ServerTimeSpan = new TimeSpan(0,0,0,0,Interval);
						
			//sets the client to a slot in the clients
			Clientel[_numClients].Subscriber = client;
			Clientel[_numClients].Interval = ServerTimeSpan;
			Clientel[_numClients].lastTickTime = timeOfAdd;
			_numClients++;
		}
		public void RemoveClient(EventHandler client)
		{			
			bool found = false;

			// loops through all clients. if found, sets it to null and moves the later clients down
			for (int xx = 0; xx < _numClients; xx++)
			{
				if (Clientel[xx].Subscriber != null && Clientel[xx].Subscriber.Equals(client))
				{
					found = true;
					Clientel[xx].Subscriber = null;
				}
				else
				{
					if (found)
					{Clientel[xx - 1] = Clientel[xx];}
				}
			}
			if (found)
			{
				_numClients--;
			}
		}
		struct ConsumerData
		{		
			public EventHandler Subscriber;
			public TimeSpan Interval;
			public DateTime lastTickTime;
		}
		// Private Members
		private Timer tickTock;
		private DateTime _startTime = new DateTime();
		private int _numClients;
		private ConsumerData[] Clientel = new ConsumerData[MAX_TIME_CLIENTS];
		private bool _timeServiceEventsFiring;
	}
}
