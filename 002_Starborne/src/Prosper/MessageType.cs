/*
 * Message categories stored in a byte, from All (0) to System (5), and marked Serializable.
 */
using System;
using Prosper;

namespace Prosper
{
    [Serializable]
    public enum MessageType : byte
	{
        All = 0,
		Mail = 1,
		Reports =2,
        Intel =3,
	    Alliance=4,
        System = 5,
	}
}
