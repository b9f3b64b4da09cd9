/*
 * Animates a tooltip made of two text objects. Awake stores each text's local position as its
 * shown position and computes a hidden position _distanceOffset further along y. It moves both
 * texts to the hidden position and deactivates the object. Display reactivates it, slides the
 * texts into place and starts an endless scale pulse. Hide slides them back out and deactivates
 * the object. Each call stops all running coroutines first, so only one sequence moves the texts
 * at a time.
 */
using LordeLix.IGCommon_2_48;
using LordeLix.GulliversReels;
using LordeLix.GulliversReels.AppCommon;
using System.Collections;
using UnityEngine;

namespace LordeLix.GulliversReels
{
	public class MFTooltip : MonoBehaviour
	{
		[Tooltip("Top text. [REQUIRED]")]
		[Header(" -- CONFIG -- ")]
		[SerializeField]
		protected GameObject _topText;
		[SerializeField]
		[Tooltip("Bottom text. [REQUIRED]")]
		protected GameObject _bottomText;
		[Tooltip("Animation curve.")]
		[SerializeField]
		protected AnimationCurve _curve;
		protected Vector3 _topTextDefaultPosition;
		protected Vector3 _bottomTextDefaultPosition;
		protected Vector3 _topTextHiddenPosition;
		protected Vector3 _bottomTextHiddenPosition;
		[Range(0, 1)]
		[Space(15)]
		[SerializeField]
		[Tooltip("Display time. [Default = 0.3f]")]
		protected float _displayTime = 0.3f;
		[SerializeField]
		[Tooltip("Hide time. [Default = 0.3f]")]
		[Range(0, 1)]
		protected float _hideTime = 0.3f;
		[Range(-2, 2)]
		[Space(15)]
		[SerializeField]
		[Tooltip("Distance offset. [Default = 1f]")]
		protected float _distanceOffset = 1f;
		[Tooltip("Display offset. [Default = 0.1f]")]
		[SerializeField]
		[Range(0, 1)]
		protected float _displayTimeOffset = 0.1f;
		[SerializeField]
		[Tooltip("Hide offset. [Default = 0.1f]")]
		[Range(0, 1)]
		protected float _hideTimeOffset = 0.1f;

		protected virtual void Awake()
		{
			_topTextDefaultPosition = _topText.transform.localPosition;
			_bottomTextDefaultPosition = _bottomText.transform.localPosition;

			_topTextHiddenPosition = new Vector3(_topTextDefaultPosition.x, _topTextDefaultPosition.y + _distanceOffset, _topTextDefaultPosition.z);
			_bottomTextHiddenPosition = new Vector3(_bottomTextDefaultPosition.x, _bottomTextDefaultPosition.y + _distanceOffset, _bottomTextDefaultPosition.z);

			_topText.transform.localPosition = _topTextHiddenPosition;
			_bottomText.transform.localPosition = _bottomTextHiddenPosition;

			gameObject.SetActive(false);
		}

		public virtual void Display()
		{
			gameObject.SetActive(true);
			// Stops any hide or idle coroutine so two sequences never move the texts at once.
			StopAllCoroutines();
			StartCoroutine(DoDisplayAnimation());
		}

		public virtual void Hide()
		{
			StopAllCoroutines();
			StartCoroutine(DoHideAnimation());
		}

		protected virtual IEnumerator DoDisplayAnimation()
		{
			// Starts from the current position, so an interrupted hide continues from where it
			// stopped; the bottom text moves first and the top text waits for it.
			yield return _bottomText.transform.MoveToLocalPosition(_bottomText.transform.localPosition, _bottomTextDefaultPosition, _displayTime, _curve);
			yield return _topText.transform.MoveToLocalPosition(_topText.transform.localPosition, _topTextDefaultPosition, _displayTime, _curve);

			StartCoroutine(DoIdleAnimation());
		}

		protected virtual IEnumerator DoIdleAnimation()
		{
			// The bottom pulse runs alongside the top one; the bottom grows to 1.1 while the top
			// returns to 1, so the two alternate.
			StartCoroutine(BottomTextLoop());
			yield return TopTextLoop();
			// Each cycle takes two 0.3-second steps and then starts a new copy of itself, so the
			// pulse only ends through StopAllCoroutines or deactivation.
			StartCoroutine(DoIdleAnimation());
		}

		protected virtual IEnumerator BottomTextLoop()
		{
			yield return _bottomText.transform.ScaleAnimate(_bottomText.transform.localScale, new Vector3(1.1f, 1.1f, 1.1f), 0.3f);
			yield return _bottomText.transform.ScaleAnimate(_bottomText.transform.localScale, Vector3.one, 0.3f);
		}

		protected virtual IEnumerator TopTextLoop()
		{
			yield return _topText.transform.ScaleAnimate(_topText.transform.localScale, Vector3.one, 0.3f);
			yield return _topText.transform.ScaleAnimate(_topText.transform.localScale, new Vector3(1.1f, 1.1f, 1.1f), 0.3f);
		}

		protected virtual IEnumerator DoHideAnimation()
		{
			// The top text leaves first, in reverse of the display order.
			yield return _topText.transform.MoveToLocalPosition(_topText.transform.localPosition, _topTextHiddenPosition, _hideTime, _curve);
			yield return _bottomText.transform.MoveToLocalPosition(_bottomText.transform.localPosition, _bottomTextHiddenPosition, _hideTime, _curve);

			// Deactivating the object also stops any coroutines still running on it.
			gameObject.SetActive(false);
		}
	}
}
