/*
 * Gamble types with explicit values 0 to 10, and forced gamble outcomes whose None takes value 0.
 */
using UnityEngine;
using System;
using LordeLix.IGCommon_2_48;

namespace LordeLix.SuperFruitBandit
{
    public enum GambleType
    {
        Single = 0,
        Double = 1,
        LuckyPicker = 2,
        Diamonds = 3,
        Hearts = 4,
        Spades = 5,
        Clubs = 6,
        Odds = 7,
        Evens = 8,
        Blacks = 9,
        Reds = 10
    }

    public enum GambleForceState
    {
        /// <summary>
        /// No explicit value, so None is 0 and the values count 0 to 3.
        /// </summary>
        None,
        Win = 1,
        Lose = 2,
        Bob = 3
    }
}
