/*
 * Holds one guide page's text and image names, starting empty so the parser can append to both.
 */
using System.Collections.Generic;

public class SGPageInfo
{
	public string text;
    public List<string> imageNames;

	public SGPageInfo()
	{
		text = string.Empty;
		imageNames = new List<string>();	
	}

    public SGPageInfo(string t, List<string> img)
    {
        text = t;
        imageNames = img;
    }
}
