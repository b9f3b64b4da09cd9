/*
 * Static entry points drive the exit panel's animator through the instance recorded in Awake. Each
 * one sets the State integer first (1 for stay, 0 for exit) and then fires TriggerChange, so the
 * transition reads the new value.
 */
using UnityEngine;
using LordeLix.IGCommon_2_48;

namespace LordeLix.QuaroTra
{
public class ExitScreenHandler : MonoBehaviour 
{
	private const string	TRIGGER			= "TriggerChange";
	private const string	STATE			= "State";

	/// <summary>
	/// The last Awake wins. Calling either method before any Awake runs dereferences null.
	/// </summary>
	private static ExitScreenHandler _instance;

	[SerializeField]
    protected Animator _exitPanelAnimator;

    void Awake()
    {
    	_instance = this;
    }

    public static void StayInPressed()
    {
    	_instance._exitPanelAnimator.SetInteger(STATE, 1);
		_instance._exitPanelAnimator.SetTrigger(TRIGGER);
	}

	public static void ExitToMenuPressed()
    {
    	_instance._exitPanelAnimator.SetInteger(STATE, 0);
		_instance._exitPanelAnimator.SetTrigger(TRIGGER);
    }
}}
