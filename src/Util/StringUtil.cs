/*
 * Provides static helpers for building strings from the local clock, inserting a separator at
 * fixed intervals, parsing hex into bytes, and C-style length and comparison over zero-terminated
 * byte arrays. STRCMP measures both inputs with STRLEN before comparing.
 */
using System;

namespace welnerex.Util
{
    // 문자열 유틸리티
    public class StringUtil
    {
        // 현재 시간을 리턴
        public static string GetTimeSharedKey()
        {
            string timeKey = "";

            // Ticks counts 100-nanosecond intervals of local time, so the key is a long decimal
            // digit string that changes between calls.
            long gapTime = DateTime.Now.Ticks;           
            timeKey = gapTime.ToString();

            return timeKey;
        }

        // 현재 시간을 리턴
        public static string GetTime()
        {
            string timeString = "";

            int nHour, nMin, nSecond;
            DateTime now = DateTime.Now;
            nHour = now.Hour;
            nMin = now.Minute;
            nSecond = now.Second;
            // Each part is padded to two digits; for example 9:05:07 becomes "09:05:07".
            timeString = ((nHour < 10) ? "0" + nHour.ToString() : nHour.ToString());
            timeString += ":" + ((nMin < 10) ? "0" + nMin.ToString() : nMin.ToString());
            timeString += ":" + ((nSecond < 10) ? "0" + nSecond.ToString() : nSecond.ToString());

            return timeString;
        }

        // 일정 간격마다 구분 기호를 넣는 함수
        // text의 length가 간격으로 나누어 떨어지지 않을 때에는 마지막 묶음이 간격보다 짧을 수 있다
        public static string ChangeText(string _serialNumber,int _addLen, string _symbol)
        {
            if (_serialNumber != null && _serialNumber.Length > 0)
            {
                int index = _addLen;
                string retString = "";
                // Example: "ABCDEFGHIJ", 4, "-" gives "ABCD-" at i=0, "EFGH-" at i=4, then "IJ" at
                // i=8. This yields "ABCD-EFGH-IJ", since the symbol is added only when characters
                // remain.
                for (int i = 0; i < _serialNumber.Length; i += index)
                {
                    retString += _serialNumber.Substring(i, (_serialNumber.Length > i + index) ? index : _serialNumber.Length - i);
                    if (_serialNumber.Length > i + index)
                    {
                        retString += _symbol;
                    }
                }
                return retString;
            }
            // Null or empty input is returned unchanged.
            return _serialNumber;
        }

        public static byte[] HexToBytes( string s )
        {
            if( s == null ) return null;

            string str;

            int length = s.Length;

            // An odd-length string gets a leading zero, so "ABC" becomes "0ABC" and yields {0x0A,
            // 0xBC}. A non-hex character makes byte.Parse throw.
            if( length % 2 == 0 )
                str = s;
            else
                str = "0" + s;

            length = str.Length;

            byte[] bytes = new byte[length/2];

            for( int j = 0; j < length ; j+=2 )
            {
                bytes[j/2] = byte.Parse(str[j].ToString() + str[j+1].ToString(), 
                                        System.Globalization.NumberStyles.HexNumber);
            }

            return bytes;
        }

        public static int STRLEN( byte[] szText, int nLoc )
        {
	        if( szText == null ) return 0;
	        // Counts bytes from nLoc up to the first zero byte or the array end; for example
	        // {65,66,0,67} from 0 gives 2.
	        int length	= szText.Length-nLoc;
	        int i;

	        for( i=0; i<length ;i++ )
	        {
		        if(szText[nLoc+i] == '\0')
			        break;
	        }

	        return i;
        }

        public static int STRCMP( byte[] szSrc1, int nLoc1, byte[] szSrc2, int nLoc2)
        {
	        int min = 0, i;
            int n1 = STRLEN(szSrc1 , nLoc1), n2 = STRLEN(szSrc2 ,nLoc2);
	
	        min = Math.Min(n1, n2);
	        for( i=0; i<min; i++ )
	        {
		        // The sign is the reverse of C strcmp: a greater byte in the first array returns
		        // -1, so "B" against "A" gives -1.
		        if(szSrc1[nLoc1] != szSrc2[nLoc2])
		        {
			        if( szSrc1[nLoc1] > szSrc2[nLoc2] ) return -1;
			        else						return 1;
		        }
		        nLoc1++;
		        nLoc2++;
	        }
	        // With an equal common prefix, the longer first string returns -1 and the shorter
	        // returns 1.
	        if(n1>n2)
            {
                return -1;
            }
	        else if(n1<n2)
            {
                return 1;
            }
	        return 0;
        }
        
    }
}
