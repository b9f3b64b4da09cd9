/*
 * Three static flags that any code can poll: Awake clears all of them, and SetFirst, SetSecond and
 * SetThird each raise one. A flag stays true until the next Awake.
 */
using UnityEngine;
using LordeLix.IGCommon_2_48;

namespace LordeLix.ReelMonsters
{
	public class REMO_AnimationEventCheck : MonoBehaviour
	{
		public static bool firstEvent
		{
			get;set;
		}
		public static bool secondEvent
		{
			get;set;
		}
		public static bool thirdEvent
		{
			get;set;
		}

		void Awake()
		{
			firstEvent = false;
			secondEvent = false;
			thirdEvent = false;
		}

		public void SetFirst()
		{
			firstEvent = true;
		}

		public void SetSecond()
		{
			secondEvent = true;
		}

		public void SetThird()
		{
			thirdEvent = true;
		}
	}
}
