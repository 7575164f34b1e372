/*
 * Numbers activity result codes and a yes/no flag in which Yes is 0.
 */
using UnityEngine;

public enum AdroidActivityResultCodes { 
	RESULT_OK = -1,
	RESULT_CANCELED = 0,
	RESULT_FIRST_USER = 1
};

public enum AN_Bool  { Yes = 0, No = 1 };
