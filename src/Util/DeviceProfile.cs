using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.InteropServices;

namespace welnerex.Util
{
	/// <summary>
	/// DeviceProfile reads the handset identity once, in the constructor. The model comes from the
	/// OEM info string. Manufacturer, revision, serial and subscriber come from TAPI general info
	/// for line device 0, and the phone number from the caps of address 0. Any TAPI call returning
	/// nonzero ends the read early, and every field not yet filled stays an empty string.
	/// </summary>
	public class DeviceProfile
	{
		/// <summary>
		/// SystemParametersInfo action code that fills the buffer with the OEM info text.
		/// </summary>
		private const int SPI_GETOEMINFO = 258;

		/// <summary>
		/// Fields start as empty strings, not null, so the string.Empty comparisons here and the
		/// PadRight calls in request builders work without null checks.
		/// </summary>
		private string _manufacture = string.Empty;
		private string _model = string.Empty;
		private string _revision = string.Empty;
		private string _serialNumber = string.Empty;
		private string _subscriberID = string.Empty;
		private string _phoneNumber = string.Empty;
		private string _telco = string.Empty;

		public DeviceProfile()
		{
			GetDeviceProfile();
		}

		/// <summary>
		/// The second phone-number source is tried only when _phoneNumber is exactly empty. That
		/// happens when GetDeviceProfile returned before its end. The 11-space filler it sets
		/// otherwise does not count as empty. Returns whether a carrier code is set.
		/// </summary>
		public bool IsProfileOK()
		{
			if (_phoneNumber == string.Empty)
			{
				IntPtr ptr = Phone.GetPhoneNumber();
				_phoneNumber = Marshal.PtrToStringBSTR(ptr);
			}
			if (_phoneNumber == string.Empty)
			{			
				_telco = "SMP";			
			}
			else if (_telco == string.Empty)
			{
				// A carrier read from TAPI is kept; SMP stands in only when none was read.
				_telco = "SMP";
			}
			// The carrier code is sent as the fixed 3-character TEL_ID field of Fep453O, so it is
			// normalised to upper case here.
			_telco = _telco.ToUpper();
			return (_telco != string.Empty);
		}

		/// <summary>
		/// Writes totalSize into the first 4 bytes, where a TAPI variable-size reply keeps
		/// dwTotalSize, to tell the callee how much room the buffer has. Byte order is the
		/// platform's, as BitConverter uses it. dest must hold at least 4 bytes.
		/// </summary>
		void SetTotalSize(byte[] dest, int totalSize)
		{
			byte[] src = BitConverter.GetBytes(totalSize);
			for (int i = 0; i < src.Length; i++)
				dest[i] = src[i];
		}
		private void GetDeviceProfile()
		{
			// 128 bytes hold 64 UTF-16 characters of OEM text.
			byte[] bytes = new byte[128];
			int totalSize = bytes.Length;

			BitConverter.GetBytes(totalSize).CopyTo(bytes, 0);
			NativeTAPI.SystemParametersInfo(SPI_GETOEMINFO, bytes.Length, bytes, 0);

			// Decodes the whole buffer. The text ends at the first NUL, and anything after it is
			// ignored.
			string szOemInfo = Encoding.Unicode.GetString(bytes, 0, totalSize);

			// Relies on a NUL within the 64 characters. Without one, IndexOf gives -1 and
			// Substring throws.
			_model = szOemInfo.Substring(0, szOemInfo.IndexOf("\0"));

			IntPtr m_hLineApp;
			IntPtr hLine;
			int m_iNumDevs;
			// lineInitializeEx treats this as the highest version the app supports and may lower
			// it through the ref parameter.
			int m_dwAPIVersion = 0x00020000/*TAPIVERSION_20*/;


			// Initialize TAPI line
			LINEINITIALIZEEXPARAMS lineinitializeexparams = new LINEINITIALIZEEXPARAMS();

			// dwTotalSize must equal the marshalled size of the struct, or TAPI rejects the
			// parameters.
			lineinitializeexparams.dwTotalSize = (uint)Marshal.SizeOf(lineinitializeexparams);
			lineinitializeexparams.dwNeededSize = lineinitializeexparams.dwTotalSize;
			// A hidden window is used for notifications, so no event handle or completion port is
			// needed.
			lineinitializeexparams.dwOptions = 0x00000002/*LINEINITIALIZEEXOPTION_USEHIDDENWINDOW*/;
			lineinitializeexparams.hEvent = IntPtr.Zero;
			lineinitializeexparams.hCompletionPort = IntPtr.Zero;

			int res = NativeTAPI.lineInitializeEx(out m_hLineApp, IntPtr.Zero, IntPtr.Zero, null,
					out m_iNumDevs, ref m_dwAPIVersion, ref lineinitializeexparams);
			if (res != 0)
			{
				return;
			}


			int m_dwTAPIVersion;
			// Any version from 1.4 to 2.0 is accepted for device 0. The agreed version is then
			// passed to lineOpen and lineGetAddressCaps.
			int dwAPILowVersion = 0x00010004/*TAPIVERSION1_4*/;
			int dwAPIHighVersion = 0x00020000/*TAPIVERSION2_0*/;

			LINEEXTENSIONID ExtensionID;
			// Negotiate the TAPI version
			res = NativeTAPI.lineNegotiateAPIVersion(m_hLineApp, 0, dwAPILowVersion, dwAPIHighVersion,
				out m_dwTAPIVersion, out ExtensionID);
			if (res != 0)
			{
				NativeTAPI.lineShutdown(m_hLineApp);
				return;
			}

			hLine = IntPtr.Zero;
			// Opens device 0 as owner. The line handle is needed by lineGetGeneralInfo, while
			// lineGetAddressCaps works from the app handle.
			res = NativeTAPI.lineOpen(m_hLineApp, 0, out hLine, m_dwTAPIVersion, 0, IntPtr.Zero, 0x00000002/*LINECALLPRIVILEGE_OWNER*/, 0x00000004/*LINEMEDIAMODE_INTERACTIVEVOICE*/, IntPtr.Zero);
			if (res != 0)
			{
				NativeTAPI.lineShutdown(m_hLineApp);
				return;
			}


			int nTotalSize, nNeededSize, nUsedSize;
			int nSize;

			// The first request is sized to the fixed part only, 13 ints = 52 bytes. The strings
			// follow that part, so dwNeededSize normally comes back larger and the loop below
			// retries.
			nSize = Marshal.SizeOf(new LINEGENERALINFO());

			bytes = new byte[nSize];

			SetTotalSize(bytes, nSize);
			res = NativeTAPI.lineGetGeneralInfo(hLine, bytes);

			// Offsets 0, 4 and 8 of every TAPI variable-size reply hold dwTotalSize, dwNeededSize
			// and dwUsedSize.
			nTotalSize = BitConverter.ToInt32(bytes, 0);
			nNeededSize = BitConverter.ToInt32(bytes, 4);
			nUsedSize = BitConverter.ToInt32(bytes, 8);

			// Retries with a buffer of dwNeededSize bytes until the reply fits. A failing retry
			// ends the read, leaving later fields empty.
			while (nTotalSize < nNeededSize)
			{
				bytes = new byte[nNeededSize];
				SetTotalSize(bytes, nNeededSize);
				res = NativeTAPI.lineGetGeneralInfo(hLine, bytes);
				if (res != 0)
				{
					NativeTAPI.lineClose(hLine);
					NativeTAPI.lineShutdown(m_hLineApp);
					return;
				}

				nTotalSize = BitConverter.ToInt32(bytes, 0);
				nNeededSize = BitConverter.ToInt32(bytes, 4);
				nUsedSize = BitConverter.ToInt32(bytes, 8);
			}

			// The size/offset pairs at bytes 12 to 48 follow the field order of LINEGENERALINFO.
			// Offsets count from the buffer start, and sizes are in bytes. A zero size or offset
			// means the item is absent, and the empty default is kept.
			int manufactureSize = BitConverter.ToInt32(bytes, 12);
			int manufactureOffset = BitConverter.ToInt32(bytes, 16);
			if (manufactureSize > 0 && manufactureOffset > 0)
			{
				_manufacture = Encoding.Unicode.GetString(bytes, manufactureOffset, manufactureSize);
				// The text is cut at its first NUL, if the size given counts one.
				_manufacture = _manufacture.Split('\0')[0];
			}

			int modelSize = BitConverter.ToInt32(bytes, 20);
			int modelOffset = BitConverter.ToInt32(bytes, 24);

			int revisionSize = BitConverter.ToInt32(bytes, 28);
			int revisionOffset = BitConverter.ToInt32(bytes, 32);
			if (revisionSize > 0 && revisionOffset > 0)
			{
				_revision = Encoding.Unicode.GetString(bytes, revisionOffset, revisionSize);
				_revision = _revision.Split('\0')[0];
				_telco = "LGT";
			}

			int serialNumberSize = BitConverter.ToInt32(bytes, 36);
			int serialNumberOffset = BitConverter.ToInt32(bytes, 40);
			if (serialNumberSize > 0 && serialNumberOffset > 0)
			{
				_serialNumber = Encoding.Unicode.GetString(bytes, serialNumberOffset, serialNumberSize);
				_serialNumber = _serialNumber.Split('\0')[0];
			}

			int subscriberNumberSize = BitConverter.ToInt32(bytes, 44);
			int subscriberNumberOffset = BitConverter.ToInt32(bytes, 48);
			if (subscriberNumberSize > 0 && subscriberNumberOffset > 0)
			{
				_subscriberID = Encoding.Unicode.GetString(bytes, subscriberNumberOffset, subscriberNumberSize);
				_subscriberID = _subscriberID.Split('\0')[0];
			}

			// LINEADDRESSCAPS declares only its first six ints, so the first request is 24 bytes
			// and the loop grows the buffer to the size TAPI asks for.
			nSize = Marshal.SizeOf(new LINEADDRESSCAPS());
			bytes = new byte[nSize];

			SetTotalSize(bytes, nSize);
			res = NativeTAPI.lineGetAddressCaps(m_hLineApp, 0, 0, m_dwTAPIVersion, 0, bytes);

			nTotalSize = BitConverter.ToInt32(bytes, 0);
			nNeededSize = BitConverter.ToInt32(bytes, 4);
			nUsedSize = BitConverter.ToInt32(bytes, 8);

			while (nTotalSize < nNeededSize)
			{
				bytes = new byte[nNeededSize];
				SetTotalSize(bytes, nNeededSize);
				res = NativeTAPI.lineGetAddressCaps(m_hLineApp, 0, 0, m_dwTAPIVersion, 0, bytes);
				if (res != 0)
				{
					NativeTAPI.lineClose(hLine);
					NativeTAPI.lineShutdown(m_hLineApp);
					return;
				}

				nTotalSize = BitConverter.ToInt32(bytes, 0);
				nNeededSize = BitConverter.ToInt32(bytes, 4);
				nUsedSize = BitConverter.ToInt32(bytes, 8);
			}


			// Bytes 16 and 20 are dwAddressSize and dwAddressOffset. They follow dwLineDeviceID at
			// 12.
			int AddressSize = BitConverter.ToInt32(bytes, 16);
			int AddressOffset = BitConverter.ToInt32(bytes, 20);
			if (AddressSize > 0 && AddressOffset > 0)
			{
				_phoneNumber = Encoding.Unicode.GetString(bytes, AddressOffset, AddressSize);
				_phoneNumber = _phoneNumber.Split('\0')[0];
				// A number in "+82" form is turned into "0" form. For example, "+82" followed by
				// ten digits becomes "0" followed by the same ten digits, 11 characters in all.
				if (_phoneNumber.StartsWith("+82"))
					_phoneNumber = "0" + _phoneNumber.Substring(3);
			}

			// The filler keeps the number non-empty, so IsProfileOK does not look for it
			// elsewhere.
			if (_phoneNumber == string.Empty)
				_phoneNumber = "           ";

			// The line is closed before the app handle is shut down. lineShutdown only marks open
			// lines closed.
			NativeTAPI.lineClose(hLine);
			NativeTAPI.lineShutdown(m_hLineApp);
		}

		public string Manufacture
		{
			get { return _manufacture; }
		}

		public string Model
		{
			get { return _model; }
		}

		public string Revision
		{
			get { return _revision; }
		}

		public string SerialNumber
		{
			get { return _serialNumber; }
		}

		public string SubscriberID
		{
			get { return _subscriberID; }
		}

		public string PhoneNumber
		{
			get { return _phoneNumber; }
		}

		public string Telco
		{
			get { return _telco; }
		}

		/// <summary>
		/// P/Invoke declarations. lineGetGeneralInfo is taken from cellcore and the rest from
		/// coredll.
		/// </summary>
		private class NativeTAPI
		{

			#region TAPI functions declaration

			/// <summary>
			/// The lineClose function closes the line device specified by the hLine parameter.
			/// </summary>
			/// <param name="hLine">Handle to an open line device. lineClose invalidates the specified line handle.</param>
			/// <returns>0 success, Negative Value error occured.</returns>
			[DllImport("coredll", EntryPoint = "lineClose")]
			public static extern int lineClose(IntPtr hLine);
			/// <summary>
			/// Takes a raw byte array so the variable-length reply, a fixed part plus strings, can
			/// be sized at run time.
			/// </summary>
			[DllImport("cellcore", EntryPoint = "lineGetGeneralInfo")]
			public static extern int lineGetGeneralInfo(IntPtr hLine, Byte[] bytes);

			/// <summary>
			/// The lineGetDevCaps() function queries a specified line device to
			/// determine its telephony capabilities. The returned information pertains to
			/// the line device as a whole and not to any particular address or call on
			/// the device.
			/// </summary>
			/// <param name="hLineApp">Handle to the application's usage of TAPILINE.</param>
			/// <param name="dwDeviceID">The line device to be queried</param>
			/// <param name="dwAPIVersion">The API version number under which the application and the service provider have negotiated</param>
			/// <param name="dwExtVersion">A filler and must be zero</param>
			/// <param name="lpDevCaps">Pointer to a variable-size data structure LINEDEVCAPS
			/// which is filled on successful return of the function. The LINEDEVCAPS structure
			/// is described below</param>
			/// <returns>0, if successful, or negative value error.</returns>
			///
			[DllImport("coredll", EntryPoint = "lineGetDevCaps")]
			public static extern int lineGetDevCaps(IntPtr hLineApp, int dwDeviceID, int dwAPIVersion,
								int dwExtVersion, out LINEDEVCAPS lpDevCaps);

			/// <summary>
			/// The lineGetAddressCaps function queries a specified address on a specified
			/// line device to determine its telephony capabilities.
			/// </summary>
			/// <param name="hLineApp">Handle to the application's usage of TAPILINE.</param>
			/// <param name="dwDeviceID">The line device to be queried</param>
			/// <param name="dwAddressID">The address to be queried</param>
			/// <param name="dwAPIVersion">The API version number under which the application and the service provider have negotiated</param>
			/// <param name="dwExtVersion">A filler and must be zero</param>
			/// <param name="lpAddressCaps">Pointer to a variable-size data structure LINEADDRESSCAPS
			/// which is filled on successful return of the function</param>
			/// <returns>0, if successful, or negative value error.</returns>
			[DllImport("coredll", EntryPoint = "lineGetAddressCaps")]
			public static extern int lineGetAddressCaps(IntPtr hLineApp, int dwDeviceID, int dwAddressID,
								int dwAPIVersion, int dwExtVersion, Byte[] lpAddressCaps);


			/// <summary>
			/// The lineInitializeEx function initializes the application's use of TAPI
			/// for subsequent use. This function must be called before any other
			/// TAPI functions. lineInitializeEx is new to TAPI version 2.0.
			/// </summary>
			/// <param name="lphLineApp">Pointer to an HLINEAPP handle. The handle is initialized upon successful return of the function</param>
			/// <param name="hInstance">Handle to the instance of the application or DLL</param>
			/// <param name="lpfnCallback">Pointer to Notification callback function. lpfnCallback is ignored.</param>
			/// <param name="lpszFriendlyAppname">An optional pointer to a application name string</param>
			/// <param name="lpdwNumDevs">Pointer to a DWORD location to contain the number of line devices available for use by the application upon successful function return</param>
			/// <param name="lpdwAPIVersion">The application should initialize this parameter to indicate the highest API version number under which it can operate. For TAPI version </param>
			/// <param name="lpLineInitializeExParams">Pointer to a LINEINITIALIZEEXPARAMS structure</param>
			/// <returns>0 Success, Negative Value Error occured</returns>
			///			
			[DllImport("coredll", EntryPoint = "lineInitializeEx")]
			public static extern int lineInitializeEx(out IntPtr lphLineApp, IntPtr hInstance,
			IntPtr lpfnCallback, string lpszFriendlyAppname,
			out int lpdwNumDevs, ref int lpdwAPIVersion,
			ref LINEINITIALIZEEXPARAMS lpLineInitializeExParams);

			/// <summary>
			/// The lineOpen function opens the line device specified by the dwDeviceID
			/// parameter and returns an open line handle. In TAPI 2.0, lineOpen should
			/// specify zero for the dwAPIVersion parameter (the new API version negotiation
			/// mechanism supersedes the need to specify the API version in this parameter) and
			/// use lineOpen only when the dwMediaModes parameter consists of additional media
			/// modes not supported by the lineInitializeEx/lineNegotiateAPIVersion
			/// negotiated version (e.g. faxmodem).  In this case dwAPIVersion must be zero,
			/// the line device opened in raw data mode and lineMakeCall must be used with
			/// dwMediaMode == 0.</summary>
			/// <param name="hLineApp">Handle to the application's usage of TAPILINE.</param>
			/// <param name="dwDeviceID">Specifies the line device to be opened.</param>
			/// <param name="lphLine">Pointer to an HLINE handle. The handle is filled upon
			/// successful return of the function</param>
			/// <param name="dwAPIVersion">Should be 0 (TAPI 2.0)</param>
			/// <param name="dwExtVersion">A filler and must be zero</param>
			/// <param name="dwCallbackInstance">User instance data passed back to the application in events pertaining to this device. This parameter may be zero if no instance data is to be associated with the device. System ignores this parameter</param>
			/// <param name="dwPrivileges">An application should always set the LINECALLPRIVILEGE_OWNER bit for lineOpen.
			/// This is the only value required in TAPI 2.0.</param>
			[DllImport("coredll", EntryPoint = "lineOpen")]
			public static extern int lineOpen(IntPtr hLineApp, int dwDeviceID,
			out IntPtr lphLine, int dwAPIVersion,
			int dwExtVersion, IntPtr dwCallbackInstance,
			int dwPrivileges, int dwMediaModes, IntPtr lpCallParams);

			/// <summary>
			/// The lineNegotiateAPIVersion function negotiates the API version between the
			/// application and TAPI. It also negotiates extensions to the specified API
			/// version.
			/// </summary>
			/// <param name="hLineApp">Handle to the application's usage of TAPILINE.</param>
			/// <param name="dwDeviceID">Specifies the line device to be queried</param>
			/// <param name="dwAPILowVersion">Lowest API version number under which the application is able to operate</param>
			/// <param name="dwAPIHighVersion">Highest API version number under which the application is able to operate</param>
			/// <param name="lpdwAPIVersion">Pointer to a DWORD location to contain the agreed API version number upon successful return of the function.</param>
			/// <param name="lpExtensionID">Pointer to a location to contain the extension ID of the extension service provider negotiated by the device upon successful return of the function. The returned information is only valid if the negotiated API version number is greater than or equal to TAPI_VERTION_2_0</param>
			[DllImport("coredll", EntryPoint = "lineNegotiateAPIVersion")]
			public static extern int lineNegotiateAPIVersion(IntPtr hLineApp, int dwDeviceID,
			int dwAPILowVersion, int dwAPIHighVersion, out int lpdwAPIVersion, out LINEEXTENSIONID lpExtensionID);

			/// <summary>
			/// The lineShutdown function shuts down the application's usage of TAPI.
			/// lineShutdown invalidates the handle specified by hLineApp.If there are open
			/// lines, it marks them closed but does not actually close them, since the service
			/// provider has control over that.
			/// </summary>
			/// <param name="hLineApp">Handle to the application's usage of TAPILINE.</param>
			/// <returns>0 Success, negative Error</returns>
			[DllImport("coredll", EntryPoint = "lineShutdown")]
			public static extern int lineShutdown(IntPtr hLineApp);


			/// <summary>
			/// For SPI_GETOEMINFO, uiParam carries the buffer size in bytes.
			/// </summary>
			[DllImport("coredll", EntryPoint = "SystemParametersInfo")]
			public static extern int SystemParametersInfo(int uiAction, int uiParam, Byte[] pvParam, int fWinIni);
			#endregion
		}

		#region Structure Definitions

		// The LINEADDRESSCAPS structure describes the telephony capabilities of a
		// specified address on a specified line device.
		struct LINEADDRESSCAPS
		{
			/// <summary>
			/// Only the leading fields are declared. Marshal.SizeOf gives 24 bytes, which serves as
			/// the first request size.
			/// </summary>
			public int dwTotalSize;
			public int dwNeededSize;
			public int dwUsedSize;

			// None of the text or strings returned is guaranteed to be null
			// terminated. You must check for the associated size returned
			// in conjunction with this offset to determine the end of text.

			public int dwLineDeviceID;      // which line this address is on
			public int dwAddressSize;       // the dial number to get to this address
			public int dwAddressOffset;
		};

		struct LINEDIALPARAMS
		{
			public int dwDialPause;
			public int dwDialSpeed;
			public int dwDigitDuration;
			public int dwWaitForDialtone;
		}

		struct LINEDEVCAPS
		{
			public int dwTotalSize;
			public int dwNeededSize;
			public int dwUsedSize;

			// None of the text or strings returned is guaranteed to be null
			// terminated. You must check for the associated size returned
			// in conjunction with this offset to determine the end of text.

			public int dwProviderInfoSize;
			public int dwProviderInfoOffset;
			public int dwSwitchInfoSize;
			public int dwSwitchInfoOffset;
			public int dwPermanentLineID;
			public int dwLineNameSize;
			public int dwLineNameOffset;
			public int dwStringFormat;
			public int dwAddressModes;
			public int dwNumAddresses;
			public int dwBearerModes;
			public int dwMaxRate;
			public int dwMediaModes;
			public int dwGenerateToneModes;
			public int dwGenerateToneMaxNumFreq;
			public int dwGenerateDigitModes;
			public int dwMonitorToneMaxNumFreq;
			public int dwMonitorToneMaxNumEntries;
			public int dwMonitorDigitModes;
			public int dwGatherDigitsMinTimeout;
			public int dwGatherDigitsMaxTimeout;
			public int dwMedCtlDigitMaxListSize;
			public int dwMedCtlMediaMaxListSize;
			public int dwMedCtlToneMaxListSize;
			public int dwMedCtlCallStateMaxListSize;
			public int dwDevCapFlags;
			public int dwMaxNumActiveCalls;
			public int dwAnswerMode;
			public int dwRingModes;
			public int dwLineStates;
			public int dwUUIAcceptSize;
			public int dwUUIAnswerSize;
			public int dwUUIMakeCallSize;
			public int dwUUIDropSize;
			public int dwUUISendUserUserInfoSize;
			public int dwUUICallInfoSize;
			public LINEDIALPARAMS MinDialParams;
			public LINEDIALPARAMS MaxDialParams;
			public LINEDIALPARAMS DefaultDialParams;
			public int dwNumTerminals;
			public int dwTerminalCapsSize;
			public int dwTerminalCapsOffset;
			public int dwTerminalTextEntrySize;
			public int dwTerminalTextSize;
			public int dwTerminalTextOffset;
			public int dwDevSpecificSize;
			public int dwDevSpecificOffset;
			public int dwLineFeatures;
			public string bBytes;
		};

		struct LINEEXTENSIONID
		{
			public IntPtr dwExtensionID0;
			public IntPtr dwExtensionID1;
			public IntPtr dwExtensionID2;
			public IntPtr dwExtensionID3;
		}

		/// <summary>
		/// Thirteen ints, 52 bytes. The field order fixes the byte offsets GetDeviceProfile reads,
		/// from manufacturer at 12/16 to subscriber number at 44/48.
		/// </summary>
		struct LINEGENERALINFO
		{
			public int dwTotalSize;
			public int dwNeededSize;
			public int dwUsedSize;

			// None of the text or strings returned is guaranteed to be null
			// terminated. You must check for the associated size returned
			// in conjunction with this offset to determine the end of text.

			public int dwManufacturerSize;
			public int dwManufacturerOffset;
			public int dwModelSize;
			public int dwModelOffset;
			public int dwRevisionSize;
			public int dwRevisionOffset;
			public int dwSerialNumberSize;
			public int dwSerialNumberOffset;
			public int dwSubscriberNumberSize;
			public int dwSubscriberNumberOffset;
		};

		// The LINEINITIALIZEEXPARAMS structure is used to pass parameters to the
		// lineInitializeEx function.

		struct LINEINITIALIZEEXPARAMS
		{
			/// <summary>
			/// Set from Marshal.SizeOf of this struct before lineInitializeEx is called.
			/// </summary>
			public uint dwTotalSize;
			public uint dwNeededSize;
			public uint dwUsedSize;
			public uint dwOptions;

			public IntPtr hEvent;
			public IntPtr hCompletionPort;
			public uint dwCompletionKey;
		};
		#endregion
	}
}
