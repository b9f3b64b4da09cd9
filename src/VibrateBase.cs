/// <summary>
/// Abstract vibration API: a timed pulse that reports success, plus start and stop for continuous
/// vibration, which platform subclasses such as VibrateAndroid implement.
/// </summary>
public abstract class VibrateBase {

    // --------------------------------------------------
    /// <summary>
    /// 振動する
    /// </summary>
    public abstract bool Pulse(float duration);

    // --------------------------------------------------
    /// <summary>
    /// ずっと振動する
    /// </summary>
    public abstract void StartVibrate();

    // --------------------------------------------------
    /// <summary>
    /// 振動をストップする
    /// </summary>
    public abstract void StopVibrate();

}
