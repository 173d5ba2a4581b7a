/// <summary>
/// Gives license-check outcomes, with ErrorInternal at -1, TokenOk at 0, and the rest counting up.
/// </summary>
public enum LicenseCheckResult
{
	ErrorInternal = -1,
	TokenOk = 0,
	Licensed,
	NotLicensed,
	ErrorConnection,
	ErrorProtocol,
	ErrorTimeout,
}
