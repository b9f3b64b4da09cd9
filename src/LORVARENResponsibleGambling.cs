using UnityEngine;

public class LORVARENResponsibleGambling
{
    private bool bLimitExists = false;
    private string lastUpdateDate;

    public int maxDeposit = -1;
    public int nDays = 1;

    public int maxDepositTmp = -1;

    /// <summary>
    /// Constructor
    /// </summary>
    public LORVARENResponsibleGambling()
	{
	}
	/// <summary>
	/// Update the last update date
	/// </summary>
	/// <param name="lastDate"></param>
	public void UpdateLastDate(string lastDate) 
	{
        // A null or empty date still overwrites lastUpdateDate but never clears bLimitExists; only
        // ResetWorkingLimitState does.
        lastUpdateDate = lastDate;

        if (!string.IsNullOrEmpty(lastUpdateDate))
        {
            UpdateLimitExistenceStatus();
        }
    }

    /// <summary>
    /// Update limit existence status
    /// </summary>
    public void UpdateLimitExistenceStatus()
	{
        bLimitExists = true;
    }

    /// <summary>
    /// Resets the existence state of the limit
    /// </summary>
    public void ResetWorkingLimitState()
    {
        bLimitExists = false;
    }

    /// <summary>
    /// Check if any limits are set
    /// </summary>
    public bool LimitsExist() 
    {
        return bLimitExists;
    }

	
}
