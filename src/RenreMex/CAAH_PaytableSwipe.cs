using System.Collections.Generic;
using UnityEngine;
using LordeLix.IGCommon_2_48;

namespace LordeLix.RenreMex
{
	/// <summary>
	/// This script will allow the player to swipe the paytable pages on screen.
	/// </summary>
	public class CAAH_PaytableSwipe : MonoBehaviour
	{
		/// <summary>
		/// Integer division: a 1920-pixel-wide screen needs a drag longer than 213 pixels.
		/// </summary>
		protected const int SCREEN_SECTION = 9;							//How the screen width should be split into 9 sections for each swipe check.

		[SerializeField] protected bool _verticalSwiping = false;		//Should the swipe functionality be using vertical swiping? (Ideally for when a paytable is turned 90 degress to run vertically)
		[SerializeField] protected List<GameState> _validStates = new List<GameState>();
		
		protected Vector2 _startPos = Vector2.zero;
		/// <summary>
		/// Swiping starts enabled until the first state change arrives, whatever _validStates
		/// holds.
		/// </summary>
		protected bool _isActive = true;
		
		protected virtual void OnEnable()
		{
			//Init
			IG_MainGame.CurrentStateHasChanged -= StateChanged;
			// Removing before adding keeps one subscription when the object is enabled again.
			IG_MainGame.CurrentStateHasChanged += StateChanged;
			
		}
		
		protected virtual void OnMouseDown()
		{
			if (_isActive)
			{
				_startPos = Input.mousePosition;			
			}
		}
		
		protected virtual void OnMouseUp()
		{
			// Make sure the mouse moves far enough to register as a swipe.
			// Also, the minimum distance for a swipe is based on the screen size! Which in turns means it works for all types of releases
			if (_isActive && (Vector2.Distance(_startPos, Input.mousePosition) > (Screen.width / SCREEN_SECTION)))
			{
				// The distance check covers both axes, so a diagonal drag pages by the axis this
				// mode reads; no movement on that axis does nothing.
				if (_verticalSwiping)
				{
					// The mouse has moved down the screen
					if (_startPos.y > Input.mousePosition.y)
					{
						IGB_Paytable.NextPage();
					}
					// The mouse has moved up the screen
					else if (_startPos.y < Input.mousePosition.y)
					{
						IGB_Paytable.LastPage();
					}
				}
				else
				{
					// The mouse has moved left
					if (_startPos.x > Input.mousePosition.x)
                    {
						IGB_Paytable.NextPage();
					}
					// The mouse has moved right
					else if (_startPos.x < Input.mousePosition.x)
					{
						IGB_Paytable.LastPage();
					}
				}							
			}
			
		}

		/// <summary>
		/// An empty list allows swiping in every game state.
		/// </summary>
		protected virtual bool CheckStates(GameState CurrentState)
		{
			//If no list defined, always return true
			if(_validStates.Count == 0)
			{
				return true;
			}
			
			foreach(GameState states in _validStates)
			{
				if(states == CurrentState)
				{
					return true;
				}
			}
			
			return false;
		}
		
		protected virtual void StateChanged(object sender, IG_Event_CurrentStateChangedEventArgs evt)
		{
			if(CheckStates(evt.CurrentState))
			{
				_isActive = true;
			}
			else
			{
				_isActive = false;
			}
		}
		
		protected virtual void OnDestroy()
        {
			IG_MainGame.CurrentStateHasChanged -= StateChanged;
		}
		
	}
}
