/*
 * Groups numbered constants for dialog results, camera image format and capture type, and license
 * check results. The values are written out, so reordering members does not change them.
 */
using UnityEngine;


//Natvie popup messages dialog results
public enum AndroidDialogResult
{
	YES = 0,
	NO  = 1,
	RATED = 2,
	REMIND = 3,
	DECLINED = 4,
	CLOSED = 5
}


//Native camera consts
public enum AndroidCameraImageFormat { 
	JPG = 0,
	PNG = 1
};

public enum AN_CameraCaptureType {
	Thumbnail = 0,
	FullSizePhoto = 1
};

/// <summary>
/// The codes run from 0 to 9 with no gaps; RESULT_LICENSED is the only success value.
/// </summary>
public enum AN_LicenseRequestResult {
	RESULT_LICENSED = 0,
	RESULT_RETRY = 1,
	RESULT_NOT_LICENSED = 2,
	ERROR_CHECK_IN_PROGRESS = 3,
	ERROR_INVALID_PACKAGE_NAME = 4,
	ERROR_INVALID_PUBLIC_KEY = 5,
	ERROR_MISSING_PERMISSION = 6,
	ERROR_NON_MATCHING_UID = 7,
	ERROR_NOT_MARKET_MANAGED = 8,
	ERROR_UNKNOWN = 9
}
