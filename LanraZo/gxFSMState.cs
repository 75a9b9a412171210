namespace LanraZo
{
	/// <summary>
	/// Base for FSM states; override only the hooks needed. prevState and nextState are null when
	/// the machine itself starts or stops rather than transitioning.
	/// </summary>
	public abstract class gxFSMState
	{
		public virtual void Start(gxFSMState prevState)
		{
			// Empty - optional to use
		}
		public virtual void Stop(gxFSMState nextState)
		{
			// Empty - optional to use
		}
		//- The returned state is what will be considered the next state to transition to.
		public virtual gxFSMState Tick(float elapsedTime)
		{
			// Typically return the argument "this"
			return this;
		}
	}
}
