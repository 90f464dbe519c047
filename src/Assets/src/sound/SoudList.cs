using System;
using System.Collections.Generic;

// names of the sounds a screen uses
[Serializable]
public class SoudList : List<string>
{
}
