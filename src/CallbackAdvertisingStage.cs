/// <summary>
/// IGCAAH Portal Advertising Callback Stage(s).
/// </summary>
public enum CallbackAdvertisingStage
{
    /// <summary>
    /// The numbers count up from 0 in declared order, so inserting a stage shifts every later
    /// value.
    /// </summary>
    INIT = 0,
    REGISTRATION_COMPLETE,
    LOGIN_COMPLETE,
}
