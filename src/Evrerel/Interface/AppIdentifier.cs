/*
 * Exposes the serialized _appId with "-google" appended, e.g. "game" gives "game-google".
 */
using UnityEngine;

namespace Evrerel.Interface
{
	public class AppIdentifier: MonoBehaviour
	{
		[SerializeField] 
		private string _appId;
		
		public AppIdentifier ()
		{
		}

		public virtual string ApplicationIdentifier {
			get {
					string id = _appId;
					id += "-google";
					return id;
			}
		}
	}
}
