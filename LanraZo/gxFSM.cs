namespace LanraZo
{
	/// <summary>
	/// Transitions are deferred: a requested state becomes current at the next Tick, after the old
	/// state's Stop and the new state's Start.
	/// </summary>
	public class gxFSM<T> where T : gxFSMState
	{
		private T nextState = null;
		private T state = null;

		//- A bool to see if it is ticked on update
		private bool running = false;
		public bool Running { get { return running && (state != null); } }

		/// <summary>
		/// A state of the same runtime type as the current one is ignored, so NextState can't
		/// restart it. Null is always accepted and clears the state on the next Tick.
		/// </summary>
		public T NextState { get { return nextState; } set { if ((state == null || value == null || state.GetType() != value.GetType())) { nextState = value; } } }
		public T State { get { return (state); } }

		//- Constructs
		public gxFSM()
		{
			Start();
		}
		public gxFSM(T initialState)
		{
			nextState = initialState;
			Start();
		}
		~gxFSM() 
		{ 
			if (running) 
				Stop();
		}

		//-Actions
		public virtual void Start()
		{
			if (!running)
			{
				state = nextState;
				if (state != null) { state.Start(null); }
				running = true;
			}
		}
		/// <summary>
		/// The current state is parked in nextState, so a later Start resumes the same state.
		/// </summary>
		public virtual void Stop()
		{
			if (running)
			{
				if (state != null)
				{
					nextState = state;
					state.Stop(null);
				}
				running = false;
			}
		}
		public virtual bool Tick(float elapsedTime)
		{
			if (running)
			{
				//- First we determine if we're transitioning
				if (nextState != state)
				{
					T lastState = state;

					//- Call state stop
					if (state != null)
						state.Stop(nextState);

					//- Call state start
					if (nextState != null)
						nextState.Start(lastState);

					//- Update to the new state
					state = nextState;

					OnChangeState(lastState, state);
				}

				//- Then we run the state's tick event
				if (state != null)
				{
					// Null or the current state means stay. This sets the field directly, so a
					// different instance of the same type is accepted here.
					T considerState = state.Tick(elapsedTime) as T;

					//- Check if the state requested to transition to another state.
					if(considerState != state && considerState != null)
						nextState = considerState;
				}
				return true;
			}
			return false;
		}
		public virtual void OnChangeState(T lastState, T nextState)
		{
		}
	}
}
