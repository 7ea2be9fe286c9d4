namespace WebEcs {

	/// <summary>
	/// Driver of a separate Internet Explorer process. ElvoBex drives the browser embedded in its
	/// own form through WebDriver instead, so it passes a null IeDriver to the popup and abort
	/// handlers, and none of them calls a member of it.
	/// </summary>
	public class IeDriver {
	}

}
