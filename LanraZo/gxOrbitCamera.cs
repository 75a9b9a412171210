using Microsoft.Xna.Framework;

namespace LanraZo
{
	public class gxOrbitCamera : gxCamera
	{
		/// <summary>
		/// Target that the camera orbits around
		/// </summary>
		public Vector3 Target { get { return m_vTarget; } set { m_vTarget = value; m_bRebuild = true; } }
		/// <summary>
		/// Every setter sets m_bRebuild, so the view matrix is recomputed lazily on the next
		/// GetViewMatrix call.
		/// </summary>
		private Vector3 m_vTarget = Vector3.Zero;

		/// <summary>
		/// Degrees (-360.0-360.0)
		/// </summary>
		public float Yaw { get { return m_fYaw; } set { m_fYaw = value; m_bRebuild = true; } }
		private float m_fYaw;

		/// <summary>
		/// Degrees (-360.0-360.0)
		/// </summary>
		public float Pitch { get { return m_fPitch; } set { m_fPitch = value; m_bRebuild = true; } }
		private float m_fPitch;

		/// <summary>
		/// Distance_in_world_units
		/// </summary>
		public float Distance { get { return m_fDistance; } set { m_fDistance = value; m_bRebuild = true; } }
		private float m_fDistance = 50;

		private bool m_bRebuild = true;

		/// Constructor

		public gxOrbitCamera()
			: base( )
		{
		}

		/// Fills in the camera's view matrix

		public override Matrix GetViewMatrix()
		{
			if ( m_bRebuild )
			{
				// Create a matrix that represents the camera's position
				Matrix pitchMatrix		= Matrix.CreateRotationX( MathHelper.ToRadians( m_fPitch ) );
				Matrix yawMatrix		= Matrix.CreateRotationY( MathHelper.ToRadians( m_fYaw ) );

				// Rotate the setback by the position matrix
				Vector3 setback			= Vector3.Backward;
						// Pitch is applied before yaw, so the tilt happens in the camera's local
						// frame and then the result swings around world Y.
						setback			= Vector3.Transform( setback, pitchMatrix );
						setback			= Vector3.Transform( setback, yawMatrix );

				// Setback by the distance and set the look at
				Transform.Matrix		= Matrix.CreateLookAt( m_vTarget + setback * m_fDistance, m_vTarget, Vector3.Up );

				m_bRebuild				= false;
			}

			return Transform.Matrix;
		}
	}
}
