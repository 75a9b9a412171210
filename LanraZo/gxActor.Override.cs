namespace LanraZo
{
	//- An actor that suicides when all components are removed.
	public class gxTrashActor : gxActor
	{
		public gxTrashActor()
		{
		}

		/// <summary>
		/// An actor in no world is only destroyed. While the world is Locked the removal is
		/// deferred, but Destroy still runs right away.
		/// </summary>
		public override void DetachComponent(gxActorComponent comp)
		{
			base.DetachComponent(comp);

			//- We have removed and deleted all components belonging to this actor.
			//- Delete the actor, This component was the last component attached to this actor.
			if(Components.Count == 0)
			{
				if (World != null)
					World.RemoveFromWorld(this);
				Destroy();
			}
		}
	}
}
