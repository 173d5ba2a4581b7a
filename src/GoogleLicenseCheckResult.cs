/// <summary>
/// Maps license-check outcomes to fixed integer codes, with -1 marking an internal error.
/// </summary>
public enum GoogleLicenseCheckResult
{
	InternalError = -1,
	Licensed = 0,
	NotLicensed = 1,
	LicensedOldKey = 2,
	ErrorNotMarketManaged = 3,
	ErrorServerFailure = 4,
	ErrorContactingServer = 257,
	ErrorInvalidPackageName = 258,
	ErrorNonMatchingUid = 259,
}
