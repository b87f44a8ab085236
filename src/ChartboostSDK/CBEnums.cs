namespace ChartboostSDK
{
	/** Click errors. */
	public enum CBClickError {
		/** The URI originating from the click action is not valid. */
		UriInvalid,
		
		/** The URI originating from the click action is not from a recognized source. */
		UriUnrecognized,
		
		/** The human user failed the age gate verification. */
		AgeGateFailure,
		
		/** Internal error occurred in the SDK. */
		Internal
	}

	/** Types of levels used with <code> Chartboost.sharedChartboost().performedActionOfcbLevelType:levelNumber: </code>*/
	public enum CBLevelType
	{
		/** Highest level reached by user */
		HIGHEST_LEVEL_REACHED = 1,
		/** Current area that the user is playing global */
		CURRENT_AREA,
		/** Numerical value meant to reflect the level of character of the user for global leaderboards */
		CHARACTER_LEVEL,
		/** Other level that is of a sequential nature */
		OTHER_SEQUENTIAL,
		/** Other level that is of a non sequential nature */
		OTHER_NONSEQUENTIAL
	}

	/** Determine how the Chartboost SDK intelligently shows and dimisses the status bar*/
    public enum CBStatusBarBehavior
    {
		/** Ignores that status bar setting, doesn't intercede in the showing of the status bar */
		Ignore,
		/** Shows or hides status bar only  for iOS SDK UINavigationBar is present */
		RespectButtons,
		/** SDK only shows or hides status bar if is currently showing or hiding*/
		Respect
    }

}
