/*
 * Serializable bundle of local position, rotation and scale vectors.
 */
using UnityEngine;

namespace Zalletro.World.Targets
{
	[System.Serializable]
	public struct HandData
	{
		public Vector3 localPos;
		public Vector3 localRot;
		public Vector3 localScale;
	}
}
