/*
 * Builds a random trail for the bonus as an array of tile types, one per step. Awake registers the
 * single live instance and works out how many small-win tiles are left after traps, big wins and
 * mysteries. GetPath then places each kind in turn at random positions, retrying whenever a
 * position is taken, and stores the result on the instance. GetPath is static and reads that
 * instance, so it needs Awake to have run and OnDestroy not yet.
 */
using UnityEngine;
using System.Collections.Generic;
using LordeLix.IGCommon_2_48;
using LordeLix.IGCommon_2_48.UI;

//LORVAREN_MF1_TrailGenerator - Sets up the path that the player follows in the trail bonus.

namespace LordeLix.ReelMonsters
{
	public class REMO_MF1_TrailGenerator : MonoBehaviour
	{
		private static REMO_MF1_TrailGenerator _instance;

		private int _numberOfMultipliers;

		[SerializeField]
		private int[] _trail;
		[SerializeField]
		private int _pathLength = 18;
		[SerializeField]
		private int _numberOfTraps = 4;
		[SerializeField]
		private int _numberOfMysteries = 1;
		[SerializeField]
		private int _numberOfBigWins = 2;
		[SerializeField]
		private int _bigWinLastPosition = 16;

		[SerializeField]
		private int _safeZone = 8;

		#region Unity methods

		private void Awake ()
		{
			_instance = this;
			_trail = new int[ _pathLength ];
			// With the defaults, 18 - 4 - 2 - 1 leaves 11 small-win tiles, so the four kinds add
			// up to exactly the path length and every tile gets filled.
			_numberOfMultipliers = _pathLength - _numberOfTraps - _numberOfBigWins - _numberOfMysteries;
		}

		#endregion

		public static int[] GetPath ()
		{

			int[] tiles = new int[ _instance._pathLength ];
			List<int> usedBasePositions = new List<int>();
			int positionType, position;

			int trapCount = 0;
			int mysteryCount = 0;
			int bigWinCount = 0;

			for( int t = 0; t < tiles.Length; t++ )
			{
				// -1 marks a tile that has not been assigned yet.
				tiles[ t ] = -1;
			}

			for( int i = 0; i < _instance._numberOfTraps; i++ )
			{
				positionType = (int)TrailIdentifiers.trap;
				position = IG_Random.RandomRangeInt( _instance._safeZone, _instance._pathLength );

				// A trap also needs both neighbours free, so no two traps sit side by side.
				if( !usedBasePositions.Contains( position ) && !usedBasePositions.Contains( position + 1 ) && !usedBasePositions.Contains( position - 1 ) )
				{
					tiles[ position ] = positionType;
					usedBasePositions.Add( position );
					trapCount++;
				}
				else
				{
					// Stepping the counter back retries this placement with a new random position.
					i--;
				}

			}

			for( int i = 0; i < _instance._numberOfBigWins; i++ )
			{
				positionType = (int)TrailIdentifiers.bigWin;
				position = IG_Random.RandomInt( _instance._bigWinLastPosition - 1 ) + 1;

				if( !usedBasePositions.Contains( position ) )
				{
					tiles[ position ] = positionType;
					usedBasePositions.Add( position );
					bigWinCount++;
				}
				else
				{
					i--;
				}
			}

			for( int i = 0; i < _instance._numberOfMysteries; i++ )
			{
				positionType = (int)TrailIdentifiers.mystery;
				position = IG_Random.RandomInt( _instance._pathLength - 1 ) + 1;

				if( !usedBasePositions.Contains( position ) )
				{
					tiles[ position ] = positionType;
					usedBasePositions.Add( position );
					mysteryCount++;
				}
				else
				{
					i--;
				}
			}

			for( int i = 0; i < _instance._numberOfMultipliers; i++ )
			{
				positionType = (int)TrailIdentifiers.smallWin;
				// Small wins are placed last, so they take whatever tiles the earlier passes left.
				position = IG_Random.RandomInt( _instance._pathLength );

				if( !usedBasePositions.Contains( position ) )
				{
					tiles[ position ] = positionType;
					usedBasePositions.Add( position );
				}
				else
				{
					i--;
				}
			}

			_instance._trail = tiles;

			return _instance._trail;
		}

		private void OnDestroy ()
		{
			// Clearing the reference makes GetPath throw rather than use a destroyed object.
			_instance = null;
		}

		public enum TrailIdentifiers
		{
			trap = 0,
			smallWin = 1,
			bigWin = 2,
			mystery = 3,
		}
	}
}
