namespace dalbenor.Utils
{

/// <summary>
/// Flags are static, so they are shared by every request in the application domain.
/// </summary>
public class Browser
{//Class Browser
private static bool _bIsLimited;
private static bool _bNoCSS;
private static bool _bDetermined = false;

	public static void Determine() 
	{//Method Determine()
		// Both flags are always set to false.
		_bIsLimited  = false;
		_bNoCSS  = false;
		_bDetermined  = true;
	}//Method Determine()

	public static void GetFlags(out bool pbIsLimited,out bool pbNoCSS, out bool pbDetermined)
	{//Set and Get values
		pbIsLimited  = _bIsLimited;
		pbDetermined  = _bDetermined;
		pbNoCSS  = _bNoCSS;
	}//Set and Get values
	
	public static bool IsLimited 
	{//IsLimited
		get 
		{//get
			// Determination is lazy and runs at most once per application domain, apart from
			// direct calls to Determine.
			if(!_bDetermined)
				Determine();
			return _bIsLimited;
		}//get
	}//IsLimited

	public static bool NoCSS 
	{//NoCSS
		get 
		{//get
			if(!_bDetermined)
				Determine();
			return _bNoCSS;
		}//get
	}//NoCSS
}//End of Class Browser

}
