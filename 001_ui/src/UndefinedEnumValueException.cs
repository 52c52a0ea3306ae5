/*
 * Exception type whose three constructors pass an optional message and inner exception straight to
 * System.Exception.
 */
using UnityEngine;

class UndefinedEnumValueException : System.Exception
{
	public
	UndefinedEnumValueException ()
	{
	}
	public
	UndefinedEnumValueException (string message) : base (message)
	{
	}
	public
	UndefinedEnumValueException (string message, System.Exception innerException) : base (message, innerException)
	{
	}
}
