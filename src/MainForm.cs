/*
 * Runs a Windows CE one-time-password client in which every screen is a full-screen view stacked
 * in one panel, with the menuNum field choosing the screen. A handler sets menuNum, and
 * ShowHideMainPanel then shows that view. HideMainPanel hides the other views, restarts or stops
 * the OTP view's timer, and calls DisplayMenu, which swaps in the matching soft-key menu. The
 * constructor builds all views and menus, compares the device serial stored in the registry with
 * the current device, and reads the stored records to pick the first screen. The class reads and
 * writes those records as binary values under RegRoot\Setting: a SEED-encrypted block keyed by the
 * PIN, an 85-byte plain block of counters, and single ID, serial, device and issue-state values.
 * Other views call back into its public fields and methods, and the OK, Upper, Yes and No soft
 * keys are forwarded to whichever view menuNum names.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Data;
using Microsoft.WindowsCE.Forms;
using System.Text;

using welnerex.Util;

namespace welnerex
{
	/// <summary>
	/// MainForm에 대한 요약 설명입니다.
	/// </summary>
	public class MainForm : System.Windows.Forms.Form
	{
		// 레지스트리 상 경로
		public string RegRoot = @"Software\U-OTP+";

		// 데이터 파일 Registry Name
		public string DATAFILE_NAME_OTP_1 = "uotp2_1";
		/// <summary>
		/// Each name is a binary value under RegRoot\Setting: OTP_1 above holds the encrypted
		/// record from WriteDataFile, OTP_2 the 85-byte block from WriteDataFile2, and the rest
		/// hold the device serial, OTP ID, OTP serial and issue state.
		/// </summary>
		public string DATAFILE_NAME_OTP_2 = "uotp2_2";
		public string DATAFILE_NAME_OTP_SECURITY = "uotp2_3";
		public string DATAFILE_NAME_OTP_ID = "uotp2_4";
		public string DATAFILE_NAME_OTP_SERIAL_NUMBER = "uotp2_5";
		public string DATAFILE_NAME_OTP_ISSUE_CREATED = "uotp2_6";

		// 레지스트리 대체된 데이터 파일 경로 (사용되지 않음)
		public static int CIPHER_ITERATION = 100;
		/// <summary>
		/// The CIPHER_ITERATION value just above is passed to both SEED.Encrypt2 in WriteDataFile
		/// and SEED.Decrypt2 in ReadDataFile, so changing it makes OTP_1 records written with the
		/// old value undecryptable.
		/// </summary>
		public static int SEEDVAL_ROUND = 100;
		public static string DATAFILE_PATH1 = @".\uotp2_1.dat";
		public static string DATAFILE_PATH2 = @".\uotp2_2.dat";
		public static int DATA_MINLEN = 32;
		public static int DATA_MINLEN2 = 81;

		// 사용자 비밀번호 오류 허용 횟수
		public static int PASSWORD_FAIL_ROUND = 10;

		/// <summary>
		/// Length of the user hash at the tail of the decrypted OTP_1 record; WriteDataFile copies
		/// exactly this many bytes from userHash and ReadDataFile reads the same count back.
		/// </summary>
		public static int USER_HASH_LEN = 64;

		// OTP ID 길이
		public static int OTP_ID_LEN = 11;
		// OTP 일련번호 길이
		public static int OTP_SERIAL_NUMBER_LEN = 20;
		// OTP 발급여부 길이
		public static int OTP_ISSUE_CREATED_LEN = 1;

		// 전역 변수
		public enum MenuNum
		{
			/// <summary>
			/// Values start at 1, so the 0 that the form assigns to displayMsg.menuNum matches none
			/// of the named screens.
			/// </summary>
			Main = 1,
			UseHistory,
			InitErrorCountView,
			UserPassWordChangeView,
			VersionInfo,
			SerialNumberView,
			Help,
			OtpView,
			PinInput,
			DetailUseHistory,
			DisplayMsg,
			SerialNumberIssueView,
			UserPassWordSetView,
			UserPassWordCheckView,
			DisplayMsgYesNo,
			PinInputSub,
			TimeSetting,
			InitTerminalView
		}

		// 현재 메뉴 상태
		public MenuNum menuNum = MenuNum.Main;

		// OTP발급 여부
		public string OTP_ISSUE_CREATED_F = "F";  // Fail(발급실패)
		/// <summary>
		/// CheckDataFile itself yields only F, N or C and adopts a stored issue value only when it
		/// is A or S; ShowHideMainPanel sends F, N and C to the lock-password setup view and lets S
		/// skip straight to the OTP screen.
		/// </summary>
		public string OTP_ISSUE_CREATED_N = "N";  // None (발급안됨)
		public string OTP_ISSUE_CREATED_C = "C";  // Created (발급됨)
		public string OTP_ISSUE_CREATED_S = "S";  // Skip (발급 이후 잠금비밀번호 설정을 건너뜀)
		public string OTP_ISSUE_CREATED_A = "A";  // 실제 발급

		// 텍스트 박스 내의 실제 문자열 검색 시 하이픈 제외 - TEXT_BOX_SEARCH_HYPHEN
		public string TEXT_BOX_SEARCH_HYPHEN = "-";

		// 멤버 변수들
		public int timeGap = 0;   // 시간 보정값 (초 단위)
		public string telco;					// Telco 정보
		public string phonenumber;				// 전화번호
		public string serialNumber;				// 일련번호
		/// <summary>
		/// Byte 0 of the OTP_2 block; it only changes from 0 when CheckDataFile or ReadDataFile
		/// loads that block, which the constructor relies on when it reads serviceName after
		/// finding failCount equal to PASSWORD_FAIL_ROUND.
		/// </summary>
		public byte failCount = 0x00;			// 틀린 횟수
		/// <summary>
		/// Filled from bytes 4 onward of the decrypted OTP_1 record, one SHA1 digest length long,
		/// and written back at the same offset by WriteDataFile, which stops with an error while it
		/// is null.
		/// </summary>
		public byte[] seedValue = null;			// SEED Value
		public byte[] userHash = null;			// 사용자 비밀번호 HASH 값
		/// <summary>
		/// Int32 held in the first four bytes of the OTP_1 record, converted with BitConverter in
		/// platform byte order on both read and write.
		/// </summary>
		public int oidValue = 0;				// OID 여부(후에 OID Value인 것으로 확인)
		/// <summary>
		/// Also the SEED key for the OTP_1 record; the constructor and ReSetDataFile set it to the
		/// device serial bytes, and ReadDataFile replaces it with the bytes of the PIN it was
		/// given.
		/// </summary>
		public byte[] pinNumber = null;			// PIN번호
		/// <summary>
		/// Bytes 1 to 80 of the OTP_2 block, decoded and re-encoded as one 80-byte string, so any
		/// zero or space padding stays in it and the constructor trims before display.
		/// </summary>
		public byte[] serviceName = null;		// 서비스 명 ( < 40byte)
		UseHistory useHistory = null;			// 이용내역조회 화면
		public InitErrorCountView mInitErrorCountView = null;			// 오류횟수 초기화화면   	
		public UserPassWordChangeView mUserPassWordChangeView = null;	// 잠금비밀번호 변경화면
		VersionInfo versionInfo = null;			// S/W 버전정보 화면
		public SerialNumberView mSerialNumberView = null;				// 서비스 일련번호 화면
		Help help = null;										// 도움말 화면
		public SerialNumberIssueView mSerialNumberIssueView = null;     // 최초 발급 화면
		public UserPassWordSetView mUserPassWordSetView = null;	// 잠금비밀번호 입력화면		
		public UserPassWordCheckView mUserPassWordCheckView = null;	// 잠금비밀번호 체크화면
		OtpView otpView = null;									// OTP화면
		public PinInput pinInput = null;								// PIN번호 입력 화면
		public DetailUseHistory detailUseHistory = null;				// 이용내역 상세 화면
		public DisplayMsg displayMsg = null;							// 메시지 출력 화면
		public DisplayMsgYesNo displayMsgYesNo = null;				// 예 / 아니오 물어보는 화면
		public PinInputSub pinInputSub = null;						// 잠금비밀번호 입력 화면
		public TimeSetting timeSetting = null;						// 시간설정 화면

		/// <summary>
		/// Holds one of the issue codes; it is F until CheckDataFile replaces it, and
		/// ShowHideMainPanel and DisplayMenu branch on it.
		/// </summary>
		public string otpIssueCreated = null;						// OTP발급여부(발급여부 문제로 프로그램을 종료할시 다시 체크 void 방지)

		// view 관리
		public int screenWidth;
		public int screenHeight;
		private MainMenu mainMenuExit;
		private MainMenu mainMenuOkExit;
		private MainMenu mainMenuOk;
		private MainMenu mainMenuOkUpper;
		private MainMenu mainMenuOkCancel;
		private MainMenu mainMenuMenuUpper;
		private MainMenu mainMenuMenuTime;
		private MainMenu mainMenuYesNo;
		private MainMenu mainMenuUpperTime;
		/// <summary>
		/// Alias of the designer's inputPanel; ShowHideMainPanel and the exit paths turn the soft
		/// keyboard off through it, so it must be assigned before the first ShowHideMainPanel call.
		/// </summary>
		public InputPanel sip;

		private System.ComponentModel.IContainer components;

		private System.Windows.Forms.Panel mainPanel;
		private Microsoft.WindowsCE.Forms.InputPanel inputPanel;

		/// <summary>
		/// Builds the form in a fixed order: designer controls, device checks, menus, every view,
		/// and only then the registry reads that may show a message. CheckDataFile must run after
		/// the views exist, because its error paths call displayMsg and ShowHideMainPanel. The
		/// device checks run first since they only touch the registry; their outcome is kept in
		/// bSecure and bDevice and acted on once displayMsg can show it.
		/// </summary>
		public MainForm()
		{
			bool bDevice = true;
			bool bSecure = true;

			otpIssueCreated = OTP_ISSUE_CREATED_F;

			//
			// Windows Form 디자이너 지원에 필요합니다.
			//
			InitializeComponent();

			sip = inputPanel;

			// When the profile is not OK nothing here is read, pinNumber stays null, and the
			// constructor ends on the unopened-device message before any screen that needs the
			// PIN.
			DeviceProfile deviceProfile = new DeviceProfile();
			if(deviceProfile.IsProfileOK())
			{
				// 보안 위반된 단말기 확인
				if(CheckDataFileSecurity() == -1)
				{
					// CheckDataFileSecurity returns -1 only when a serial is already stored and
					// differs from this device's; 0 (first run, serial just written) and 1 (match)
					// both go on to load the profile.
					bSecure = false;
				}
				else
				{
					serialNumber = deviceProfile.SerialNumber;
					telco = deviceProfile.Telco;
					phonenumber = deviceProfile.PhoneNumber;
					// The device serial doubles as the default PIN, so ShowHideMainPanel's default
					// branch can try ReadDataFile with it and WriteDataFile uses the same bytes as
					// its SEED key.
					pinNumber = Encoding.Default.GetBytes(deviceProfile.SerialNumber);
				}
			}
			else
			{
				bDevice = false;
			}

			// Captured before the views are created so each one is sized to the whole form;
			// MainForm_Load later resizes only mainPanel.
			screenWidth = this.Width;
			screenHeight = this.Height;

			// MenuCreate
			mainMenuExit = new MainMenu();
			// Nine soft-key menus are built once here and swapped in by DisplayMenu; the OK,
			// Upper, Yes and No items all route through handlers that forward to whichever view
			// menuNum names.
			MenuItem exit = new MenuItem();
			exit.Text = "종료";
			mainMenuExit.MenuItems.Add(exit);
			exit.Click += new System.EventHandler(this.menuItemExit_Click);

			mainMenuOkExit = new MainMenu();
			MenuItem ok1 = new MenuItem();
			MenuItem exit2 = new MenuItem();
			ok1.Text = "확인";
			mainMenuOkExit.MenuItems.Add(ok1);
			ok1.Click += new System.EventHandler(this.menuItemOk_Click);
			exit2.Text = "종료";
			mainMenuOkExit.MenuItems.Add(exit2);
			exit2.Click += new System.EventHandler(this.menuItemExit_Click);

			mainMenuOk = new MainMenu();
			MenuItem ok3 = new MenuItem();
			ok3.Text = "확인";
			mainMenuOk.MenuItems.Add(ok3);
			ok3.Click += new System.EventHandler(this.menuItemOk_Click);

			mainMenuOkUpper = new MainMenu();
			MenuItem ok2 = new MenuItem();
			MenuItem upper1 = new MenuItem();
			ok2.Text = "확인";
			mainMenuOkUpper.MenuItems.Add(ok2);
			ok2.Click += new System.EventHandler(this.menuItemOk_Click);
			upper1.Text = "상위";
			mainMenuOkUpper.MenuItems.Add(upper1);
			upper1.Click += new System.EventHandler(this.menuItemUpper_Click);

			mainMenuOkCancel = new MainMenu();
			MenuItem yes = new MenuItem();
			MenuItem no = new MenuItem();
			yes.Text = "확인";
			mainMenuOkCancel.MenuItems.Add(yes);
			// The OK/Cancel menu reuses the Yes and No handlers, so its two keys act exactly like
			// 예 and 아니오 on whichever view is current.
			yes.Click += new System.EventHandler(this.menuItemYes_Click);
			no.Text = "취소";
			mainMenuOkCancel.MenuItems.Add(no);
			no.Click += new System.EventHandler(this.menuItemNo_Click);

			mainMenuYesNo = new MainMenu();
			MenuItem yes2 = new MenuItem();
			MenuItem no2 = new MenuItem();
			yes2.Text = "예";
			mainMenuYesNo.MenuItems.Add(yes2);
			yes2.Click += new System.EventHandler(this.menuItemYes_Click);
			no2.Text = "아니오";
			mainMenuYesNo.MenuItems.Add(no2);
			no2.Click += new System.EventHandler(this.menuItemNo_Click);

			mainMenuMenuTime = new MainMenu();
			// The 메뉴 item gets no Click handler; it only opens the submenu filled below.
			MenuItem menu0 = new MenuItem();			
			MenuItem time1 = new MenuItem();
			menu0.Text = "메뉴";
			mainMenuMenuTime.MenuItems.Add(menu0);			
			time1.Text = "시간설정";
			mainMenuMenuTime.MenuItems.Add(time1);
			time1.Click += new System.EventHandler(this.menuItemTime_Click);

			mainMenuUpperTime = new MainMenu();
			MenuItem upper2 = new MenuItem();
			MenuItem time2 = new MenuItem();
			upper2.Text = "상위";
			mainMenuUpperTime.MenuItems.Add(upper2);
			upper2.Click += new System.EventHandler(this.menuItemUpper_Click);
			time2.Text = "시간설정";
			mainMenuUpperTime.MenuItems.Add(time2);
			time2.Click += new System.EventHandler(this.menuItemTime_Click);

			// Create Menus
			MenuItem menu01 = new MenuItem();
			// The seven numbered entries and two separators are added to menu0 here and built
			// again as separate MenuItem objects under menu1 for mainMenuMenuUpper, with the same
			// handlers, so both menus offer the same list.
			menu0.MenuItems.Add(menu01);
			menu01.Click += new System.EventHandler(this.menuItem01_Click);
			menu01.Text = "1. 이용내역 조회";

			MenuItem menu02 = new MenuItem();
			menu0.MenuItems.Add(menu02);
			menu02.Click += new System.EventHandler(this.menuItem02_Click);
			menu02.Text = "2. 오류횟수 초기화";

			MenuItem menu03 = new MenuItem();
			menu0.MenuItems.Add(menu03);
			menu03.Click += new System.EventHandler(this.menuItem03_Click);
			menu03.Text = "3. 잠금비밀번호 변경";

			MenuItem menu04 = new MenuItem();
			menu0.MenuItems.Add(menu04);
			menu04.Click += new System.EventHandler(this.menuItem04_Click);
			menu04.Text = "4. S/W 버전정보";

			MenuItem menu00 = new MenuItem();
			menu0.MenuItems.Add(menu00);
			menu00.Text = "-";

			MenuItem menu05 = new MenuItem();
			menu0.MenuItems.Add(menu05);
			menu05.Click += new System.EventHandler(this.menuItem05_Click);
			menu05.Text = "5. 시리얼번호 보기";

			MenuItem menu06 = new MenuItem();
			menu0.MenuItems.Add(menu06);
			menu06.Click += new System.EventHandler(this.menuItem06_Click);
			menu06.Text = "6. 도움말";

			MenuItem menu000 = new MenuItem();
			menu0.MenuItems.Add(menu000);
			menu000.Text = "-";

			MenuItem menu07 = new MenuItem();
			menu0.MenuItems.Add(menu07);
			menu07.Click += new System.EventHandler(this.menuItem07_Click);
			menu07.Text = "7. 종료";

			mainMenuMenuUpper = new MainMenu();
			MenuItem menu1 = new MenuItem();
			MenuItem upper = new MenuItem();
			menu1.Text = "메뉴";
			mainMenuMenuUpper.MenuItems.Add(menu1);
			upper.Text = "상위";
			mainMenuMenuUpper.MenuItems.Add(upper);
			upper.Click += new System.EventHandler(this.menuItemUpper_Click);

			MenuItem menu11 = new MenuItem();
			menu1.MenuItems.Add(menu11);
			menu11.Click += new System.EventHandler(this.menuItem01_Click);
			menu11.Text = "1. 이용내역 조회";

			MenuItem menu12 = new MenuItem();
			menu1.MenuItems.Add(menu12);
			menu12.Click += new System.EventHandler(this.menuItem02_Click);
			menu12.Text = "2. 오류횟수 초기화";

			MenuItem menu13 = new MenuItem();
			menu1.MenuItems.Add(menu13);
			menu13.Click += new System.EventHandler(this.menuItem03_Click);
			menu13.Text = "3. 잠금비밀번호 변경";

			MenuItem menu14 = new MenuItem();
			menu1.MenuItems.Add(menu14);
			menu14.Click += new System.EventHandler(this.menuItem04_Click);
			menu14.Text = "4. S/W 버전정보";

			MenuItem menu10 = new MenuItem();
			menu1.MenuItems.Add(menu10);
			menu10.Text = "-";

			MenuItem menu15 = new MenuItem();
			menu1.MenuItems.Add(menu15);
			menu15.Click += new System.EventHandler(this.menuItem05_Click);
			menu15.Text = "5. 시리얼번호 보기";

			MenuItem menu16 = new MenuItem();
			menu1.MenuItems.Add(menu16);
			menu16.Click += new System.EventHandler(this.menuItem06_Click);
			menu16.Text = "6. 도움말";

			MenuItem menu100 = new MenuItem();
			menu1.MenuItems.Add(menu100);
			menu100.Text = "-";

			MenuItem menu17 = new MenuItem();
			menu1.MenuItems.Add(menu17);
			menu17.Click += new System.EventHandler(this.menuItem07_Click);
			menu17.Text = "7. 종료";

			// Create View
			useHistory = new UseHistory(this);
			// Every view is created at full screen size at the origin of mainPanel, so they
			// overlap and only the one left visible by ShowHideMainPanel and HideMainPanel can be
			// seen; each receives this form so it can call back into it.
			useHistory.Width = screenWidth;
			useHistory.Height = screenHeight;
			useHistory.Location = new Point(0, 0);
			this.mainPanel.Controls.Add(useHistory);

			mInitErrorCountView = new InitErrorCountView(this);
			mInitErrorCountView.Width = screenWidth;
			mInitErrorCountView.Height = screenHeight;
			mInitErrorCountView.Location = new Point(0, 0);
			this.mainPanel.Controls.Add(mInitErrorCountView);

			mUserPassWordChangeView = new UserPassWordChangeView(this);
			mUserPassWordChangeView.Width = screenWidth;
			mUserPassWordChangeView.Height = screenHeight;
			mUserPassWordChangeView.Location = new Point(0, 0);
			this.mainPanel.Controls.Add(mUserPassWordChangeView);

			versionInfo = new VersionInfo(this);
			versionInfo.Width = screenWidth;
			versionInfo.Height = screenHeight;
			versionInfo.Location = new Point(0, 0);
			this.mainPanel.Controls.Add(versionInfo);

			mSerialNumberView = new SerialNumberView(this);
			mSerialNumberView.Width = screenWidth;
			mSerialNumberView.Height = screenHeight;
			mSerialNumberView.Location = new Point(0, 0);
			this.mainPanel.Controls.Add(mSerialNumberView);

			help = new Help(this);
			help.Width = screenWidth;
			help.Height = screenHeight;
			help.Location = new Point(0, 0);
			this.mainPanel.Controls.Add(help);

			otpView = new OtpView(this);
			otpView.Width = screenWidth;
			otpView.Height = screenHeight;
			otpView.Location = new Point(0, 0);
			this.mainPanel.Controls.Add(otpView);

			pinInput = new PinInput(this);
			pinInput.Width = screenWidth;
			pinInput.Height = screenHeight;
			pinInput.Location = new Point(0, 0);
			this.mainPanel.Controls.Add(pinInput);

			detailUseHistory = new DetailUseHistory(this);
			detailUseHistory.Width = screenWidth;
			detailUseHistory.Height = screenHeight;
			detailUseHistory.Location = new Point(0, 0);
			this.mainPanel.Controls.Add(detailUseHistory);

			displayMsg = new DisplayMsg(this);
			displayMsg.Width = screenWidth;
			displayMsg.Height = screenHeight;
			displayMsg.Location = new Point(0, 0);
			this.mainPanel.Controls.Add(displayMsg);

			displayMsgYesNo = new DisplayMsgYesNo(this);
			displayMsgYesNo.Width = screenWidth;
			displayMsgYesNo.Height = screenHeight;
			displayMsgYesNo.Location = new Point(0, 0);
			this.mainPanel.Controls.Add(displayMsgYesNo);

			mSerialNumberIssueView = new SerialNumberIssueView(this);
			mSerialNumberIssueView.Width = screenWidth;
			mSerialNumberIssueView.Height = screenHeight;
			mSerialNumberIssueView.Location = new Point(0, 0);
			this.mainPanel.Controls.Add(mSerialNumberIssueView);

			mUserPassWordSetView = new UserPassWordSetView(this);
			mUserPassWordSetView.Width = screenWidth;
			mUserPassWordSetView.Height = screenHeight;
			mUserPassWordSetView.Location = new Point(0, 0);
			this.mainPanel.Controls.Add(mUserPassWordSetView);			

			mUserPassWordCheckView = new UserPassWordCheckView(this);
			mUserPassWordCheckView.Width = screenWidth;
			mUserPassWordCheckView.Height = screenHeight;
			mUserPassWordCheckView.Location = new Point(0, 0);
			this.mainPanel.Controls.Add(mUserPassWordCheckView);

			pinInputSub = new PinInputSub(this);
			pinInputSub.Width = screenWidth;
			pinInputSub.Height = screenHeight;
			pinInputSub.Location = new Point(0, 0);
			this.mainPanel.Controls.Add(pinInputSub);

			timeSetting = new TimeSetting(this);
			timeSetting.Width = screenWidth;
			timeSetting.Height = screenHeight;
			timeSetting.Location = new Point(0, 0);
			this.mainPanel.Controls.Add(timeSetting);

			// 보안 위반된 단말기 처리
			if (bSecure == false)
			{
				// displayMsg.menuNum is set to 0, a value that names none of the MenuNum screens,
				// and the constructor returns before reading any OTP data.
				string msgTemp = "보안에 위험한 단말기입니다. U-OTP+삭제 다시 이용해 주십시요.\r\nU-OTP+ 프로그램을 종료합니다.";
				menuNum = MenuNum.DisplayMsg;
				displayMsg.menuNum = 0;
				displayMsg.SetMsg(msgTemp);
				ShowHideMainPanel();
				return;
			}

			// 미개통된 단말기 처리
			if (bDevice == false)
			{
				string msgTemp = "미개통된 단말기입니다. 개통 후 이용해 주십시요.\r\nU-OTP+ 프로그램을 종료합니다.";
				menuNum = MenuNum.DisplayMsg;
				displayMsg.menuNum = 0;
				displayMsg.SetMsg(msgTemp);				
				ShowHideMainPanel();
				return;
			}

			// 데이터 파일 읽기.(퍼미션 검사 및 데이터 초기화)
			otpIssueCreated = CheckDataFile();
			// N here means no accepted OTP_1 record, so the first screen becomes the issue view;
			// for F the read-failure message is already queued, and for C, A or S menuNum stays
			// Main so ShowHideMainPanel's default branch decides.
			if(otpIssueCreated.Equals(OTP_ISSUE_CREATED_N))
			{
				menuNum = MenuNum.SerialNumberIssueView;
			}
					
			// PASSWORD_FAIL_ROUND회 미만 틀려도 화면에는 "입력하세요."라고 보여줘야 하므로...
			int tmpCount = failCount;
			// Only an exact count of PASSWORD_FAIL_ROUND triggers the lockout message; failCount
			// can only be nonzero here after CheckDataFile loaded OTP_2, which also set
			// serviceName, so the message can read it. The message is set to continue to the issue
			// view with its password check marked as passed.
			if(tmpCount == PASSWORD_FAIL_ROUND)
			{
				string tmpStringFailRound = PASSWORD_FAIL_ROUND.ToString();
				string msgTemp = "U-OTP+잠금비밀번호 " + tmpStringFailRound + "회 오류로 사용하실 수 없는 상태입니다.";
				msgTemp += "가입을 하셨던 ";
				msgTemp += Encoding.Default.GetString(serviceName, 0, serviceName.Length).Trim();
				msgTemp += "에서 재발급 신청을 하신 후 확인키를 눌러 인증키를 발급 받아 이용하십시오";
				menuNum = MenuNum.DisplayMsg;
				displayMsg.menuNum = MenuNum.SerialNumberIssueView;
				mSerialNumberIssueView.bPassChecked = true;
				displayMsg.SetMsg(msgTemp);
			}

			// In the usual case menuNum is still Main here, and the default branch of
			// ShowHideMainPanel picks between the lock-password setup, PIN entry and OTP views.
			ShowHideMainPanel();
		}	

		// 현재 메뉴에 대한 Mainpanel show
		public void ShowHideMainPanel()
		{
			// Shows the view for menuNum, then calls HideMainPanel to hide the rest, refresh the
			// OTP timer and swap the menu. Some views get SetInit after Show and others before;
			// callers set menuNum, and any view fields the screen needs, before calling. The soft
			// keyboard is turned off on every switch.
			sip.Enabled = false;
			switch(menuNum)
			{
				case MenuNum.UseHistory :					
					useHistory.Show();									
					break;

				case MenuNum.InitErrorCountView :
					mInitErrorCountView.Show();
					mInitErrorCountView.SetInit();
					break;

				case MenuNum.UserPassWordChangeView :
					mUserPassWordChangeView.SetInit();
					mUserPassWordChangeView.Show();
					break;

				case MenuNum.VersionInfo :
					versionInfo.Show();
					break;

				case MenuNum.SerialNumberView :
					mSerialNumberView.Show();
					mSerialNumberView.SetInit();
					break;

				case MenuNum.Help :
					help.Show();
					break;

				case MenuNum.OtpView :					
					otpView.Show();
					break;

				case MenuNum.DetailUseHistory :
					detailUseHistory.Show();
					break;

				case MenuNum.DisplayMsg :
					displayMsg.Show();
					break;

				case MenuNum.DisplayMsgYesNo :
					displayMsgYesNo.Show();
					break;

				case MenuNum.SerialNumberIssueView :
					mSerialNumberIssueView.Show();			
					mSerialNumberIssueView.SetInit();
					// Entering the issue view also starts the issuing step through
					// SerialNumberIssue, not just its display.
					mSerialNumberIssueView.SerialNumberIssue();
					break;			

				case MenuNum.UserPassWordSetView :
					mUserPassWordSetView.SetInit();
					mUserPassWordSetView.Show();
					break;				

				case MenuNum.UserPassWordCheckView :
					mUserPassWordCheckView.Show();
					mUserPassWordCheckView.SetInit();
					break;

				case MenuNum.PinInput :
					pinInput.Show();					
					break;

				case MenuNum.PinInputSub :
					pinInputSub.Show();
					pinInputSub.SetInit();
					break;

				case MenuNum.TimeSetting :
					timeSetting.Show();
					break;

				default :
					// Main and any value without its own case land here. pinNumber is compared
					// with the device serial; normally they match because the constructor set
					// pinNumber from that serial, and ReadDataFile then tries to decrypt OTP_1
					// with it.
					DeviceProfile dp = new DeviceProfile();
					string pinValue = Encoding.Default.GetString(pinNumber,0, pinNumber.Length);
					if(pinValue.Equals(dp.SerialNumber) )
					{
						// ReadDataFile returns 2 when decryption works, the stored PIN matches and
						// pinValue is the device serial, 1 when decryption or the PIN check fails,
						// and 0 otherwise; on success it reloads seedValue, userHash, failCount,
						// serviceName and timeGap.
						int nValue = ReadDataFile(pinValue);
						// 데이터를 정상적으로 생성하지 못하였다면...
						if (otpIssueCreated.Equals(OTP_ISSUE_CREATED_F) || otpIssueCreated.Equals(OTP_ISSUE_CREATED_N) || otpIssueCreated.Equals(OTP_ISSUE_CREATED_C))
						{
							// F, N and C send the user to the lock-password setup view in mode 2,
							// which DisplayMenu pairs with the OK/Exit menu; HideMainPanel is
							// called here because the return skips the call at the end.
							menuNum = MenuNum.UserPassWordSetView;
							mUserPassWordSetView.nIndex = 2;
							mUserPassWordSetView.SetInit();
							mUserPassWordSetView.Show();
							HideMainPanel();
							return;
						}
						//잠금비밀번호 입력화면
						else if(nValue == 1)
						{
							if(otpIssueCreated.Equals(OTP_ISSUE_CREATED_S))
							{
								menuNum = MenuNum.OtpView;
								otpView.Show();
							}
							else
							{
								// menuNum stays Main while pinInput is shown, which is why
								// HideMainPanel's default case leaves pinInput visible and
								// DisplayMenu falls back to the exit-only menu.
								pinInput.Show();
							}
						}						
						// Main화면(OTP)
						else if(nValue == 2)
						{
							// A full match goes straight to the OTP screen; a result of 0 matches
							// no branch, so no view is shown here and menuNum stays Main.
							menuNum = MenuNum.OtpView;
							otpView.Show();
						}

					}
					else
					{
						// Skip한 건 바로 OTP화면 표시
						if(otpIssueCreated.Equals(OTP_ISSUE_CREATED_S))
						{
							// When pinNumber no longer equals the device serial, ReadDataFile is
							// not tried; only the S state goes straight to the OTP screen and
							// every other state asks for the PIN.
							menuNum = MenuNum.OtpView;
							otpView.Show();
						}
						else
						{
							pinInput.Show();
						}
					}
					break;
			}
			HideMainPanel();
		}

		// 메인 화면 Hide 항목 설정
		private void HideMainPanel()
		{
			// Each case hides every view except the one menuNum names, so that view stays as
			// ShowHideMainPanel left it. PinInput has no case of its own: the default case, used
			// for Main and PinInput alike, leaves pinInput alone, which keeps the PIN screen up
			// when the default branch above showed it. A new view has to be added to every case
			// here.
			switch(menuNum)
			{
				case MenuNum.UseHistory :
					mInitErrorCountView.Hide();
					mUserPassWordChangeView.Hide();
					versionInfo.Hide();
					mSerialNumberView.Hide();
					help.Hide();
					otpView.Hide();
					pinInput.Hide();					
					detailUseHistory.Hide();
					displayMsg.Hide();
					displayMsgYesNo.Hide();
					mSerialNumberIssueView.Hide();
					mUserPassWordSetView.Hide();
					mUserPassWordCheckView.Hide();
					displayMsgYesNo.Hide();
					pinInputSub.Hide();
					timeSetting.Hide();
					break;
						
				case MenuNum.InitErrorCountView :
					useHistory.Hide();					
					mUserPassWordChangeView.Hide();
					versionInfo.Hide();
					mSerialNumberView.Hide();
					help.Hide();
					otpView.Hide();
					pinInput.Hide();
					detailUseHistory.Hide();
					displayMsg.Hide();
					displayMsgYesNo.Hide();
					mSerialNumberIssueView.Hide();
					mUserPassWordSetView.Hide();
					mUserPassWordCheckView.Hide();
					pinInputSub.Hide();
					timeSetting.Hide();
					break;				

				case MenuNum.UserPassWordChangeView :
					useHistory.Hide();					
					mInitErrorCountView.Hide();
					versionInfo.Hide();
					mSerialNumberView.Hide();
					help.Hide();
					otpView.Hide();
					pinInput.Hide();
					detailUseHistory.Hide();
					displayMsg.Hide();
					displayMsgYesNo.Hide();
					mSerialNumberIssueView.Hide();
					mUserPassWordSetView.Hide();	
					mUserPassWordCheckView.Hide();
					pinInputSub.Hide();
					timeSetting.Hide();
					break;

				case MenuNum.VersionInfo :
					useHistory.Hide();					
					mInitErrorCountView.Hide();
					mUserPassWordChangeView.Hide();					
					mSerialNumberView.Hide();
					help.Hide();
					otpView.Hide();
					pinInput.Hide();
					detailUseHistory.Hide();
					displayMsg.Hide();					
					displayMsgYesNo.Hide();
					mSerialNumberIssueView.Hide();
					mUserPassWordSetView.Hide();
					mUserPassWordCheckView.Hide();
					pinInputSub.Hide();
					timeSetting.Hide();
					break;

				case MenuNum.SerialNumberView :
					useHistory.Hide();					
					mInitErrorCountView.Hide();
					mUserPassWordChangeView.Hide();
					versionInfo.Hide();					
					help.Hide();
					otpView.Hide();
					pinInput.Hide();
					detailUseHistory.Hide();
					displayMsg.Hide();
					displayMsgYesNo.Hide();
					mSerialNumberIssueView.Hide();
					mUserPassWordSetView.Hide();
					mUserPassWordCheckView.Hide();
					pinInputSub.Hide();
					timeSetting.Hide();
					break;

				case MenuNum.Help :
					useHistory.Hide();					
					mInitErrorCountView.Hide();
					mUserPassWordChangeView.Hide();
					versionInfo.Hide();
					mSerialNumberView.Hide();					
					otpView.Hide();
					pinInput.Hide();
					detailUseHistory.Hide();
					displayMsg.Hide();
					displayMsgYesNo.Hide();
					mSerialNumberIssueView.Hide();
					mUserPassWordSetView.Hide();
					mUserPassWordCheckView.Hide();
					pinInputSub.Hide();
					timeSetting.Hide();
					break;

				case MenuNum.OtpView :
					useHistory.Hide();					
					mInitErrorCountView.Hide();
					mUserPassWordChangeView.Hide();
					versionInfo.Hide();
					mSerialNumberView.Hide();
					help.Hide();					
					pinInput.Hide();
					detailUseHistory.Hide();
					displayMsg.Hide();
					displayMsgYesNo.Hide();
					mSerialNumberIssueView.Hide();
					mUserPassWordSetView.Hide();
					mUserPassWordCheckView.Hide();
					pinInputSub.Hide();
					timeSetting.Hide();
					break;

				case MenuNum.DetailUseHistory :
					useHistory.Hide();					
					mInitErrorCountView.Hide();
					mUserPassWordChangeView.Hide();
					versionInfo.Hide();
					mSerialNumberView.Hide();
					help.Hide();
					otpView.Hide();
					pinInput.Hide();					
					displayMsg.Hide();
					displayMsgYesNo.Hide();
					mSerialNumberIssueView.Hide();
					mUserPassWordSetView.Hide();
					mUserPassWordCheckView.Hide();
					pinInputSub.Hide();
					timeSetting.Hide();
					break;

				case MenuNum.DisplayMsg :
					useHistory.Hide();					
					mInitErrorCountView.Hide();
					mUserPassWordChangeView.Hide();
					versionInfo.Hide();
					mSerialNumberView.Hide();
					help.Hide();
					otpView.Hide();
					pinInput.Hide();
					detailUseHistory.Hide();					
					displayMsgYesNo.Hide();
					mSerialNumberIssueView.Hide();
					mUserPassWordSetView.Hide();
					mUserPassWordCheckView.Hide();
					pinInputSub.Hide();
					timeSetting.Hide();
					break;

				case MenuNum.DisplayMsgYesNo :
					useHistory.Hide();					
					mInitErrorCountView.Hide();
					mUserPassWordChangeView.Hide();
					versionInfo.Hide();
					mSerialNumberView.Hide();
					help.Hide();
					otpView.Hide();
					pinInput.Hide();
					detailUseHistory.Hide();
					displayMsg.Hide();					
					mSerialNumberIssueView.Hide();
					mUserPassWordSetView.Hide();
					mUserPassWordCheckView.Hide();
					pinInputSub.Hide();
					timeSetting.Hide();
					break;

				case MenuNum.SerialNumberIssueView :
					useHistory.Hide();					
					mInitErrorCountView.Hide();
					mUserPassWordChangeView.Hide();
					versionInfo.Hide();
					mSerialNumberView.Hide();
					help.Hide();
					otpView.Hide();
					pinInput.Hide();
					detailUseHistory.Hide();
					displayMsg.Hide();
					displayMsgYesNo.Hide();
					mUserPassWordSetView.Hide();
					mUserPassWordCheckView.Hide();
					pinInputSub.Hide();
					timeSetting.Hide();
					break;
				
				case MenuNum.UserPassWordSetView :
					useHistory.Hide();					
					mInitErrorCountView.Hide();
					mUserPassWordChangeView.Hide();
					versionInfo.Hide();
					mSerialNumberView.Hide();
					help.Hide();
					otpView.Hide();
					pinInput.Hide();
					detailUseHistory.Hide();
					displayMsg.Hide();
					displayMsgYesNo.Hide();
					mSerialNumberIssueView.Hide();					
					mUserPassWordCheckView.Hide();
					pinInputSub.Hide();
					timeSetting.Hide();
					break;

				case MenuNum.UserPassWordCheckView :
					useHistory.Hide();					
					mInitErrorCountView.Hide();
					mUserPassWordChangeView.Hide();
					versionInfo.Hide();
					mSerialNumberView.Hide();
					help.Hide();
					otpView.Hide();
					pinInput.Hide();
					detailUseHistory.Hide();
					displayMsg.Hide();
					displayMsgYesNo.Hide();
					mSerialNumberIssueView.Hide();
					mUserPassWordSetView.Hide();
					pinInputSub.Hide();
					timeSetting.Hide();
					break;

				case MenuNum.PinInputSub :
					useHistory.Hide();					
					mInitErrorCountView.Hide();
					mUserPassWordChangeView.Hide();
					versionInfo.Hide();
					mSerialNumberView.Hide();
					help.Hide();
					otpView.Hide();
					pinInput.Hide();
					detailUseHistory.Hide();
					displayMsg.Hide();
					displayMsgYesNo.Hide();
					mSerialNumberIssueView.Hide();
					mUserPassWordSetView.Hide();
					mUserPassWordCheckView.Hide();
					timeSetting.Hide();
					break;

				case MenuNum.TimeSetting :
					useHistory.Hide();					
					mInitErrorCountView.Hide();
					mUserPassWordChangeView.Hide();
					versionInfo.Hide();
					mSerialNumberView.Hide();
					help.Hide();
					otpView.Hide();
					pinInput.Hide();
					detailUseHistory.Hide();
					displayMsg.Hide();
					displayMsgYesNo.Hide();
					mSerialNumberIssueView.Hide();
					mUserPassWordSetView.Hide();
					mUserPassWordCheckView.Hide();
					pinInputSub.Hide();
					break;

				default :
					useHistory.Hide();					
					mInitErrorCountView.Hide();
					mUserPassWordChangeView.Hide();
					versionInfo.Hide();
					mSerialNumberView.Hide();
					help.Hide();
					otpView.Hide();
					detailUseHistory.Hide();
					displayMsg.Hide();
					displayMsgYesNo.Hide();
					mSerialNumberIssueView.Hide();
					mUserPassWordSetView.Hide();
					mUserPassWordCheckView.Hide();
					pinInputSub.Hide();
					timeSetting.Hide();
					break;
			}
			
			// The OTP timer is stopped on every switch and restarted only while the OTP view is
			// current, so each visit begins from a fresh start and leaving that view stops it.
			if(menuNum == MenuNum.OtpView)
			{
				otpView.stopTimer();
				otpView.startTimer();
			}
			else
			{
				otpView.stopTimer();
			}
			// The soft-key menu follows menuNum, so callers must set menuNum, and any mode such as
			// mUserPassWordSetView.nIndex, before this chain runs.
			DisplayMenu();
		}

		// 데이터를 초기화 한다.
		public void ReSetDataFile()
		{
			// Removes the OTP_1, OTP_2, security, ID and serial values, then reruns the device
			// check and CheckDataFile. With the security value gone, CheckDataFileSecurity finds
			// no stored serial, writes this device's and returns 0. The issue-state value is not
			// deleted, but with OTP_1 gone CheckDataFile returns N before reading it; that result
			// is not stored, so otpIssueCreated keeps its previous value.
			string RegPath = RegRoot + "\\Setting";
			Microsoft.Win32.RegistryKey RegOTP = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(RegPath, true);
			if(RegOTP != null)
			{
				RegOTP.DeleteValue(DATAFILE_NAME_OTP_1);
				RegOTP.DeleteValue(DATAFILE_NAME_OTP_2);
				RegOTP.DeleteValue(DATAFILE_NAME_OTP_SECURITY );
				RegOTP.DeleteValue(DATAFILE_NAME_OTP_ID);
				RegOTP.DeleteValue(DATAFILE_NAME_OTP_SERIAL_NUMBER);
				RegOTP.Close();
			}
				
			DeviceProfile deviceProfile = new DeviceProfile();
			if(deviceProfile.IsProfileOK())
			{
				// 보안 위반된 단말기 확인
				if(CheckDataFileSecurity() == -1)
				{
					string msgTemp = "보안에 위험한 단말기입니다. U-OTP+삭제 다시 이용해 주십시요.\r\nU-OTP+ 프로그램을 종료합니다.";
					menuNum = MenuNum.DisplayMsg;
					displayMsg.menuNum = 0;
					displayMsg.SetMsg(msgTemp);					
					ShowHideMainPanel();
					return;
				}

				serialNumber = deviceProfile.SerialNumber;
				telco = deviceProfile.Telco;
				phonenumber = deviceProfile.PhoneNumber;
				pinNumber = Encoding.Default.GetBytes(deviceProfile.SerialNumber);
			}		

			CheckDataFile();
		}

		// 데이터 파일 읽기
		// - 해당 파일의 permission을 확인하여 다른 user가 읽기 권한이 있다면 프로그램 종료
		// - usrinfo u1 u2 u3 u4가 모두 false이면 이용내역 visible=false
		private string CheckDataFile()
		{
			// Derives the issue state from the stored values without decrypting anything. It
			// returns N when the key or OTP_1 is missing or bytes 1 to 3 of OTP_1 are all zero. It
			// returns F, after switching the screen to the read-failure message, when OTP_2 is
			// missing or is not exactly 85 bytes. Otherwise it returns C, or a stored A or S.
			// Along the way it loads failCount, serviceName and timeGap from OTP_2 and hands
			// timeGap to OtpCore.
			string bOTPIssued = OTP_ISSUE_CREATED_N;	// OTP 발급 여부   	
	
			string RegPath = RegRoot + "\\Setting";
			Microsoft.Win32.RegistryKey RegOTP = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(RegPath);
			
			if(RegOTP != null)
			{
				/////////////////////////
				//	DATAFILE_NAME_OTP_1
				/////////////////////////
				byte[] tmpOTP = (byte[])RegOTP.GetValue(DATAFILE_NAME_OTP_1);

				// Only bytes 1 to 3 are tested: a value whose bytes 1 to 3 are 00 00 00 counts as
				// not issued whatever its other bytes hold.
				if (tmpOTP != null && (tmpOTP [1] != 0 || tmpOTP [2] != 0 || tmpOTP [3] != 0))
				{
					bOTPIssued = OTP_ISSUE_CREATED_C;
				}
				else
				{
					RegOTP.Close();
					return OTP_ISSUE_CREATED_N;
				}

				///////////////////////////////
				//	건너 뛰어도 되므로 tmp 변수가
				//	null 일 때만 뽑는다.
				///////////////////////////////
				byte[] tmpOTP2 = (byte[])RegOTP.GetValue(DATAFILE_NAME_OTP_2);
				if(tmpOTP2 != null)
				{
					if(tmpOTP2.Length != 85)
					{
						string msgTemp = "데이터 파일 읽기에 실패하였습니다. U-OTP+ 프로그램을 종료합니다.";
						menuNum = MenuNum.DisplayMsg;
						displayMsg.menuNum = 0;
						displayMsg.SetMsg(msgTemp);
						ShowHideMainPanel();
						RegOTP.Close();
						return OTP_ISSUE_CREATED_F;
					}
					else
					{
						// The 85-byte layout matches WriteDataFile2: byte 0 is the fail count,
						// bytes 1 to 80 the service name, and bytes 81 to 84 the Int32 time gap in
						// BitConverter order.
						failCount = tmpOTP2[0];

						string serviceTemp = Encoding.Default.GetString(tmpOTP2, 1, 80);
						serviceName = Encoding.Default.GetBytes(serviceTemp);

						timeGap = BitConverter.ToInt32(tmpOTP2, 81);
						OtpCore.setTimeGap(timeGap);

						// 이전 버전 호환 시 안 맞을 수 있기 때문에 발급여부를 덮어 씌워야 한다.
						string tmpIssuCreated = ReadDataFileIssueCreated();
						// Only A or S replace C, so a stored F, N or C, or no stored value at all,
						// leaves the result at C; the value comes from its own registry entry as
						// one byte.
						if(tmpIssuCreated != null && (tmpIssuCreated.Equals(OTP_ISSUE_CREATED_A) || tmpIssuCreated.Equals(OTP_ISSUE_CREATED_S)))
						{
							bOTPIssued = tmpIssuCreated.Trim();
						}
					}
				}
				else
				{
					// Reaching here means OTP_1 passed the check above, so a missing OTP_2 is
					// treated as a read failure rather than as an unissued state.
					if(bOTPIssued.Equals(OTP_ISSUE_CREATED_C))
					{
						string msgTemp = "데이터 파일 읽기에 실패하였습니다. U-OTP+ 프로그램을 종료합니다.";
						menuNum = MenuNum.DisplayMsg;
						displayMsg.menuNum = 0;
						displayMsg.SetMsg(msgTemp);
						ShowHideMainPanel();
						RegOTP.Close();
						return OTP_ISSUE_CREATED_F;
					}
				}
				RegOTP.Close();
			}
			else
			{
				bOTPIssued = OTP_ISSUE_CREATED_N;
			}

			return bOTPIssued;
		}

		
		// 보안 위반된 단말기를 확인
		private int CheckDataFileSecurity()
		{
			// Returns 0 after writing this device's serial when none is stored yet (key missing,
			// or value missing or empty), 1 when the stored serial equals the current one, and -1
			// when it differs; the constructor and ReSetDataFile stop only on -1. Example: stored
			// "A123" against device "A123" gives 1, and against "B456" gives -1.
			int nValue = -1;
			string tmpSerialNumber = ReadDataFileSecurity();
			if(tmpSerialNumber != null)
			{
				if (tmpSerialNumber == string.Empty)
				{
					WriteDataFileSecurity();
					nValue = 0;
				}
				else
				{
					DeviceProfile deviceProfile = new DeviceProfile();
					if(deviceProfile.SerialNumber.Equals(tmpSerialNumber))
					{
						nValue = 1;
					}
					else
					{
						// 보안 위반된 단말기
						nValue = -1;
					}
				}
			}
			else
			{
				WriteDataFileSecurity();
				nValue = 0;
			}

			return nValue;
		}

		// 데이터 파일을 읽어 데이터 초기화
		// pinValue - Pin번호
		// return - 1:실패, 0:다른핸드폰일때, 2:정상불러오기
		public int ReadDataFile(string pinValue)
		{
			// Decrypts OTP_1 with the PIN bytes as SEED key and unpacks it in WriteDataFile's
			// layout: a 4-byte OID value, a seed one SHA1 digest long, the PIN text, then
			// USER_HASH_LEN bytes of user hash. The PIN length is whatever remains: with digest
			// length D and decrypted length nCount, it is nCount - 4 - D - 64, so 11 bytes when
			// nCount is 4 + D + 75. It returns 1 when decryption yields nothing or the PIN
			// differs, 2 when all loads and pinValue is the device serial, and 0 otherwise,
			// including a missing key.
			string RegPath = RegRoot + "\\Setting";
			Microsoft.Win32.RegistryKey RegOTP = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(RegPath);			
			
			if(RegOTP != null)
			{
				byte[] data = (byte[])RegOTP.GetValue(DATAFILE_NAME_OTP_1);
				// 에러 처리
				if(data.Length % 16 != 0)
				{
					// An encrypted value whose length is not a multiple of 16 bytes is treated as
					// damaged: the read-failure message is shown and the application is asked to
					// exit.
					string msgTemp = "데이터 파일 읽기에 실패하였습니다. U-OTP+ 프로그램을 종료합니다.";
					menuNum = MenuNum.DisplayMsg;
					displayMsg.menuNum = 0;
					displayMsg.SetMsg(msgTemp);					
					ShowHideMainPanel();
					sip.Enabled = false;
					Application.Exit();
				}

				byte[] data2 = new byte[ data.Length];
				
				// The return value is used as the count of valid plaintext bytes in data2, which
				// is sized to the ciphertext length; bytes past that count are ignored.
				int nCount = SEED.Decrypt2( Encoding.Default.GetBytes(pinValue), Encoding.Default.GetBytes(pinValue).Length, CIPHER_ITERATION, data, 0, data.Length, data2 );
			
				// 복호화 실패!
				if(nCount <= 0)
				{
					RegOTP.Close();
					return 1;
				}			
			
				// Cuts out the PIN text between the seed and the trailing user hash using the
				// decrypted length, not pinValue's length, so a wrong PIN of a different length is
				// still caught by the comparison below.
				string tmp = Encoding.Default.GetString(data2, 4 + SHA1.SHA1_GET_DIGEST_LEN(), nCount - 4 - SHA1.SHA1_GET_DIGEST_LEN() - USER_HASH_LEN);

				//1. OID_yn
				oidValue = BitConverter.ToInt32(data2, 0);

				//2. SEED Value
				seedValue = new byte[SHA1.SHA1_GET_DIGEST_LEN()];
				for(int i = 0; i < SHA1.SHA1_GET_DIGEST_LEN(); i++)
				{
					seedValue[i] = data2[4+i];
				}

				//3. PIN Number
				pinNumber = Encoding.Default.GetBytes(pinValue);
				// oidValue, seedValue and pinNumber have already been overwritten at this point,
				// so a PIN mismatch still changes them even though 1 is returned.
				if( pinValue != tmp )
				{
					RegOTP.Close();
					return 1;
				}
			
				//4. User HASH Value
				userHash = new byte[USER_HASH_LEN];
				for(int i = 0; i < USER_HASH_LEN; i++)
				{
					// The hash begins right after the PIN, at 4 + D + pinValue.Length, and runs
					// USER_HASH_LEN bytes to the end of the plaintext.
					userHash[i] = data2[4+ SHA1.SHA1_GET_DIGEST_LEN() + pinValue.Length + i ];
				}


				/////////////////////////////////////////////
				///	DATAFILE_NAME_OTP_2
				/////////////////////////////////////////////
				byte[] data3 = (byte[])RegOTP.GetValue(DATAFILE_NAME_OTP_2);
				// The OTP_2 block is read with the same offsets as in CheckDataFile and its time
				// gap is passed to OtpCore again; a missing block leaves the previous values in
				// place.
				if(data3 != null)
				{
					//1. 틀린 횟수
					failCount = data3[0];

					//2. 서비스명
					string serviceTemp = Encoding.Default.GetString(data3, 1, 80);
					serviceName = Encoding.Default.GetBytes(serviceTemp);

					timeGap = BitConverter.ToInt32(data3, 81);
					OtpCore.setTimeGap(timeGap);
				}

				RegOTP.Close();
				DeviceProfile deviceProfile = new DeviceProfile();
				// The last code depends on the device rather than the data: a record that decrypts
				// and holds the matching PIN gives 2 only when pinValue is also this device's
				// serial, and 0 for any other PIN.
				if(deviceProfile.SerialNumber.Equals(pinValue))
				{
					return 2;
				}
				else
				{
					return 0;
				}
			}
			return 0;
		}

		// 데이터 파일 보안 값을 읽는다 - NULL : 파일이 없슴, 빈스트링 : 파일은 있지만 값이 NULL임, 문자스트링
		public string ReadDataFileSecurity()
		{
			// A stored value of zero bytes also decodes to an empty string, so
			// CheckDataFileSecurity treats it like a missing one and writes the current serial.
			string nValue = null;  // 파일이 없음
			string RegPath = RegRoot + "\\Setting";
			Microsoft.Win32.RegistryKey RegOTP = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(RegPath);			
			
			if(RegOTP != null)
			{
				nValue = "";  // 파일은 있지만 값이 NULL임
				byte[] tmpDataFileSecurity = (byte[])RegOTP.GetValue(DATAFILE_NAME_OTP_SECURITY );
				if(tmpDataFileSecurity != null)
				{
					nValue = Encoding.Default.GetString(tmpDataFileSecurity, 0, tmpDataFileSecurity.Length);
				}
				RegOTP.Close();
			}
			return nValue;
		}

		// 데이터 파일에서 OTP ID를 읽는다
		public string ReadDataFileOTPID()
		{
			// Returns an empty string when the key or the value is missing; otherwise decodes
			// exactly OTP_ID_LEN bytes, and any left padding added by WriteDataFileOTPID is part
			// of the result. For example, an ID written as "12345" reads back as six spaces
			// followed by "12345".
			string nValue = "";
			string RegPath = RegRoot + "\\Setting";
			Microsoft.Win32.RegistryKey RegOTP = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(RegPath);			
			
			if(RegOTP != null)
			{
				byte[] tmpVal = (byte[])RegOTP.GetValue(DATAFILE_NAME_OTP_ID);
				if(tmpVal != null)
				{
					nValue = Encoding.Default.GetString(tmpVal, 0, OTP_ID_LEN);					
				}
				RegOTP.Close();
			}
			return nValue;
		}

		// 데이터 파일에서 OTP 발급 일련번호를 읽는다.
		public string ReadDataFileSerialNumber()
		{
			// Same pattern as the ID reader with OTP_SERIAL_NUMBER_LEN bytes: a serial written as
			// 12 characters reads back with 8 leading spaces, and a missing value gives an empty
			// string.
			string nValue = "";
			string RegPath = RegRoot + "\\Setting";
			Microsoft.Win32.RegistryKey RegOTP = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(RegPath);			
			
			if(RegOTP != null)
			{
				byte[] tmpVal = (byte[])RegOTP.GetValue(DATAFILE_NAME_OTP_SERIAL_NUMBER);
				if(tmpVal != null)
				{
					nValue = Encoding.Default.GetString(tmpVal, 0, OTP_SERIAL_NUMBER_LEN);					
				}
				RegOTP.Close();
			}
			return nValue;
		}

		// 데이터 파일에서 OTP 발급여부를 읽는다. F(Fail), N(None), C(Created), S(Skip)
		public string ReadDataFileIssueCreated()
		{
			// Returns null, not an empty string, when nothing is stored, and CheckDataFile tests
			// for that before comparing; only the first byte is decoded.
			string nValue = null;
			string RegPath = RegRoot + "\\Setting";
			Microsoft.Win32.RegistryKey RegOTP = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(RegPath);			
			
			if(RegOTP != null)
			{
				byte[] tmpVal = (byte[])RegOTP.GetValue(DATAFILE_NAME_OTP_ISSUE_CREATED);
				if(tmpVal != null)
				{
					nValue = Encoding.Default.GetString(tmpVal, 0, OTP_ISSUE_CREATED_LEN);					
				}
				RegOTP.Close();
			}
			return nValue;
		}

		// 데이터 파일에 seedValue, userHash를 쓴다.
		public void WriteDataFile()
		{
			// Builds the plaintext record that ReadDataFile expects, encrypts it with pinNumber as
			// SEED key and stores it as OTP_1. It needs seedValue and pinNumber, which are checked
			// here, and a userHash of USER_HASH_LEN bytes. The same pinNumber bytes are both the
			// key and the embedded PIN, so ReadDataFile can decrypt and verify the record only
			// with that PIN. Example: with digest length D and an 11-byte PIN, the plaintext is 4
			// + D + 11 + 64 bytes, and the buffer is sized by SEED.EncryptLength.
			if (seedValue == null || pinNumber == null) 
			{
				string msgTemp = "데이터 파일 읽기에 실패하였습니다. U-OTP+ 프로그램을 종료합니다.";
				menuNum = MenuNum.DisplayMsg;
				displayMsg.menuNum = 0;
				displayMsg.SetMsg(msgTemp);					
				ShowHideMainPanel();
				sip.Enabled = false;
				Application.Exit();
				return;
			}

			string RegPath = RegRoot + "\\Setting";
			Microsoft.Win32.RegistryKey RegOTP = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(RegPath, true);
			
			if(RegOTP == null)
			{
				RegOTP = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(RegPath);
			}

			byte[] data = new byte[4 + SHA1.SHA1_GET_DIGEST_LEN() + pinNumber.Length + USER_HASH_LEN ];
			
			// 1. OID_yn
			byte[] oid_byte = BitConverter.GetBytes( oidValue );
			for(int i=0;i<4;i++)
			{
				data[i] = oid_byte[i];
			}

			// 2. SEED Value			
			for(int i=0;i<SHA1.SHA1_GET_DIGEST_LEN();i++)
			{
				data[4+i] = seedValue[i];
			}

			// 3. PIN Number
			for(int i=0;i<pinNumber.Length;i++)
			{
				data[ 4 + SHA1.SHA1_GET_DIGEST_LEN() + i] = pinNumber[i];
			}

			// 4. userHash
			for(int i=0;i<USER_HASH_LEN;i++)
			{
				data[ 4 + SHA1.SHA1_GET_DIGEST_LEN() + pinNumber.Length + i] = userHash[i];
			}

			
			int encryptedDataLength = SEED.EncryptLength( data.Length ); 

			byte[] encrypt = new byte[ encryptedDataLength ];
			// A result length different from SEED.EncryptLength's is taken as an encryption
			// failure: the message is shown and the application is asked to exit.
			int resultEncrypt = SEED.Encrypt2( pinNumber, pinNumber.Length, CIPHER_ITERATION, data, data.Length, encrypt );
			
			if(resultEncrypt != encryptedDataLength)
			{
				string msgTemp = "데이터 파일 암호화에 실패하였습니다. U-OTP+ 프로그램을 종료합니다.";
				menuNum = MenuNum.DisplayMsg;
				displayMsg.menuNum = 0;
				displayMsg.SetMsg(msgTemp);					
				ShowHideMainPanel();
				sip.Enabled = false;
				Application.Exit();
			}
		
			RegOTP.SetValue(DATAFILE_NAME_OTP_1, encrypt);
			RegOTP.Close();
		}

		// 데이터 파일에 failCount, serviceName을 쓴다.
		public void WriteDataFile2()
		{
			// Writes the 85-byte plain block that CheckDataFile and ReadDataFile parse: byte 0 is
			// failCount, bytes 1 to 80 hold serviceName with the rest left zero, and bytes 81 to
			// 84 hold timeGap from BitConverter. serviceName must fit in 80 bytes for timeGap to
			// stay intact. Example: a 10-byte name fills bytes 1 to 10 and bytes 11 to 80 stay 0.
			// timeGap is also passed to OtpCore, so a new time correction takes effect without a
			// re-read.
			string RegPath = RegRoot + "\\Setting";
			Microsoft.Win32.RegistryKey RegOTP = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(RegPath, true);
			
			if(RegOTP == null)
			{
				RegOTP = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(RegPath);
			}

			byte[] data = new byte[ 85 ];

			data[0] = failCount;
			if(serviceName != null)
			{
				for(int i=0;i<serviceName.Length;i++)
				{
					data[1 + i] = serviceName[i];
				}
			}
			byte[] tmp = BitConverter.GetBytes(timeGap);
			for(int i=0;i<4;i++)
			{
				data[i + 81] = tmp[i];
			}

			
			RegOTP.SetValue(DATAFILE_NAME_OTP_2, data);
			RegOTP.Close();

			OtpCore.setTimeGap(timeGap);
		}

		// 데이터 파일에 보안용 - 시리얼 번호를 쓴다.
		public void WriteDataFileSecurity()
		{
			// Stores the current device serial as the value that CheckDataFileSecurity compares on
			// later starts. As many bytes are copied as the serial has characters, so the stored
			// bytes match the encoded serial when each character encodes to one byte.
			string RegPath = RegRoot + "\\Setting";
			Microsoft.Win32.RegistryKey RegOTP = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(RegPath, true);
			
			if(RegOTP == null)
			{
				RegOTP = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(RegPath);
			}
			
			DeviceProfile deviceProfile = new DeviceProfile();

			int nLength = deviceProfile.SerialNumber.Length;
			byte[] data = new byte[nLength];
			
			byte[] j = Encoding.Default.GetBytes(deviceProfile.SerialNumber);

			for(int i = 0;i < nLength; i++)
			{
				data[i] = j[i];
			}
			
			RegOTP.SetValue(DATAFILE_NAME_OTP_SECURITY, data);
			RegOTP.Close();
		}

		// 데이터 파일에 OTP ID를 쓴다.
		public bool WriteDataFileOTPID(string _otpId)
		{
			// Returns false and writes nothing for a null ID. A shorter ID is left-padded with
			// spaces to OTP_ID_LEN, and only the first OTP_ID_LEN bytes of the encoded ID are
			// stored, so a longer ID keeps only its first 11 bytes. Example: "123" is stored as
			// eight spaces followed by "123".
			if (_otpId != null)
			{
				string RegPath = RegRoot + "\\Setting";
				Microsoft.Win32.RegistryKey RegOTP = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(RegPath, true);
			
				if(RegOTP == null)
				{
					RegOTP = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(RegPath);
				}

				// 값이 11byte가 안되면 왼쪽을 공백으로 채운다.
				if(_otpId.Length != OTP_ID_LEN)
				{
					_otpId = _otpId.PadLeft(OTP_ID_LEN, ' ') ;
				}
			   			
				byte[] data = new byte[OTP_ID_LEN];			
				byte[] j = Encoding.Default.GetBytes(_otpId);

				for(int i = 0; i < OTP_ID_LEN; i++)
				{
					data[i] = j[i];
				}
			
				RegOTP.SetValue(DATAFILE_NAME_OTP_ID, data);
				RegOTP.Close();

				return true;
			}
			else
			{
				return false;
			}
		}



		// 데이터 파일에 OTP 일련번호를 쓴다.
		public bool WriteDataFileSerialNumber(string _serialNumber)
		{
			// Same rules as the ID writer with OTP_SERIAL_NUMBER_LEN: null returns false, and a
			// 16-character serial is stored with four leading spaces.
			if (_serialNumber != null)
			{
				string RegPath = RegRoot + "\\Setting";
				Microsoft.Win32.RegistryKey RegOTP = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(RegPath, true);
			
				if(RegOTP == null)
				{
					RegOTP = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(RegPath);
				}

				// 값이 20byte가 안되면 왼쪽을 공백으로 채운다.
				if(_serialNumber.Length != OTP_SERIAL_NUMBER_LEN)
				{
					_serialNumber = _serialNumber.PadLeft(OTP_SERIAL_NUMBER_LEN, ' ') ;
				}
			   			
				byte[] data = new byte[OTP_SERIAL_NUMBER_LEN];			
				byte[] j = Encoding.Default.GetBytes(_serialNumber);

				for(int i = 0; i < OTP_SERIAL_NUMBER_LEN; i++)
				{
					data[i] = j[i];
				}
			
				RegOTP.SetValue(DATAFILE_NAME_OTP_SERIAL_NUMBER, data);
				RegOTP.Close();

				return true;
			}
			else
			{
				return false;
			}
		}

		// 데이터 파일에 OTP 발급여부를 쓴다.
		public bool WriteDataFileIssueCreated(string _issueCreated)
		{
			// Pads with '0' instead of spaces, so an empty string is stored as "0"; a longer
			// string keeps only its first byte, e.g. "CX" stores "C".
			if (_issueCreated != null)
			{
				string RegPath = RegRoot + "\\Setting";
				Microsoft.Win32.RegistryKey RegOTP = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(RegPath, true);
			
				if(RegOTP == null)
				{
					RegOTP = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(RegPath);
				}

				// 값이 1byte가 안되면 왼쪽을 0으로 채운다.
				if(_issueCreated.Length != OTP_ISSUE_CREATED_LEN)
				{
					_issueCreated = _issueCreated.PadLeft(OTP_ISSUE_CREATED_LEN, '0') ;
				}
			   			
				byte[] data = new byte[OTP_ISSUE_CREATED_LEN];			
				byte[] j = Encoding.Default.GetBytes(_issueCreated);

				for(int i = 0; i < OTP_ISSUE_CREATED_LEN; i++)
				{
					data[i] = j[i];
				}
			
				RegOTP.SetValue(DATAFILE_NAME_OTP_ISSUE_CREATED, data);
				RegOTP.Close();

				return true;
			}
			else
			{
				return false;
			}
		}

		// OTP ID를 생성한다.
		public string createOTPID()
		{
			string sRet = "";

			return sRet;
		}

		// UserPassWord를 입력한적이 있어 set 화면이 넘어가면 true
		public bool isUserPassWordSet()
		{
			// True only when pinNumber still equals the device serial and ReadDataFile with that
			// PIN returns 2, meaning the OTP_1 record decrypts and holds the same PIN. The call
			// reloads the fields ReadDataFile sets, so menu handlers that use this test also
			// refresh that state.
			bool nRet = false;
			DeviceProfile dp = new DeviceProfile();
			string pinValue = Encoding.Default.GetString(pinNumber, 0, pinNumber.Length);

			if(pinValue.Equals(dp.SerialNumber) )
			{
				// PIN번호 확인 : return - 1:실패, 0:다른핸드폰일때, 2:정상적으로 수행 됐을 때
				int nValue = ReadDataFile(pinValue);
				if(nValue == 2)
				{
					// 잠금 비밀번호를 정확하게 입력한 경우에 대해서만 저장해 둔 것임....
					nRet = true;
				}				
			}

			return nRet;
		}

		// Menu
		// menu1
		private void menuItem01_Click(object sender, System.EventArgs e)
		{
			// The menu entries set menuNum and call ShowHideMainPanel; the 메뉴 submenus of the OTP
			// screen and of mainMenuMenuUpper share these handlers.
			menuNum = MenuNum.UseHistory;
			ShowHideMainPanel();
		}

		/// <summary>
		/// bMenu records whether the stored record loads under the device PIN; SetInit runs here
		/// and again from ShowHideMainPanel, after Show.
		/// </summary>
		private void menuItem02_Click(object sender, System.EventArgs e)
		{
			menuNum = MenuNum.InitErrorCountView;
			mInitErrorCountView.bMenu = isUserPassWordSet();

			mInitErrorCountView.SetInit();

			ShowHideMainPanel();
		}

		private void menuItem03_Click(object sender, System.EventArgs e)
		{			
			// With a loadable record the setup view opens in mode 1, which DisplayMenu pairs with
			// OK/Cancel; otherwise the change view opens, and its menu drops Upper while the issue
			// state is N.
			if(isUserPassWordSet())
			{
				menuNum = MenuNum.UserPassWordSetView;
				mUserPassWordSetView.nIndex = 1;
				mUserPassWordSetView.SetInit();				
				ShowHideMainPanel();

			}
			else	// 잠금 비밀번호 입력 하지 않은 경우 이거부터 보여야 한다.
			{
				menuNum = MenuNum.UserPassWordChangeView;
				mUserPassWordChangeView.SetInit();				
				ShowHideMainPanel();
			}
		}

		private void menuItem04_Click(object sender, System.EventArgs e)
		{
			// The version text is filled before the view is shown; from this screen the 시간설정 key
			// opens TimeSetting with bFromVersionInfo set.
			menuNum = MenuNum.VersionInfo;
			versionInfo.DisplayInfo();
			ShowHideMainPanel();
		}

		private void menuItem05_Click(object sender, System.EventArgs e)
		{
			// The serial view needs a loadable record and gets SetDisplay after it is shown;
			// otherwise the password check view opens, and its menuNum field is set to
			// SerialNumberView after the switch.
			if(isUserPassWordSet())
			{
				menuNum = MenuNum.SerialNumberView;
				ShowHideMainPanel();
				
				mSerialNumberView.SetDisplay();
			}
			else
			{
				// 잠금 비밀번호를 입력해야 함
				// 비밀번호 입력 부분으로 이동
				menuNum = MenuNum.UserPassWordCheckView;
				ShowHideMainPanel();

				mUserPassWordCheckView.menuNum = MenuNum.SerialNumberView;
			}
		}

		private void menuItem06_Click(object sender, System.EventArgs e)
		{
			// Help content is filled after the switch, once the other views are hidden.
			menuNum = MenuNum.Help;
			ShowHideMainPanel();
			help.DisplayHelp();
		}

		private void menuItem07_Click(object sender, System.EventArgs e)
		{
			// Same steps as the 종료 soft key: keyboard off, then Application.Exit.
			sip.Enabled = false;
			Application.Exit();
		}

		private void menuItemTime_Click(object sender, System.EventArgs e)
		{
			// bFromVersionInfo must be set before menuNum is overwritten, because the test reads
			// the screen the key was pressed on; the two menus carrying this key belong to the OTP
			// and version screens.
			if(menuNum == MenuNum.VersionInfo)
			{
				timeSetting.bFromVersionInfo = true;
			}
			else
			{
				timeSetting.bFromVersionInfo = false;
			}
			menuNum = MenuNum.TimeSetting;
			ShowHideMainPanel();
			timeSetting.SetTime(true);
		}


		private void menuItemExit_Click(object sender, System.EventArgs e)
		{
			sip.Enabled = false;
			Application.Exit();
		}

		private void menuItemOk_Click(object sender, System.EventArgs e)
		{			
			// Forwards the OK key to the current view; a screen without a case here, such as
			// UseHistory, ignores it.
			switch(menuNum)
			{
				case MenuNum.InitErrorCountView :
					mInitErrorCountView.menuItemOk_Click(sender, e);
					break;
				case MenuNum.UserPassWordChangeView :
					mUserPassWordChangeView.menuItemOk_Click(sender, e);
					break;					
				case MenuNum.DisplayMsg :
					displayMsg.menuItemOk_Click(sender, e);
					break;
				case MenuNum.SerialNumberIssueView :
					mSerialNumberIssueView.menuItemOk_Click(sender, e);
					break;
				case MenuNum.UserPassWordSetView :
					mUserPassWordSetView.menuItemOk_Click(sender, e);
					break;
				case MenuNum.UserPassWordCheckView :
					mUserPassWordCheckView.menuItemOk_Click(sender, e);
					break;
				case MenuNum.PinInputSub :
					pinInputSub.menuItemOk_Click(sender, e);
					break;
			}			
		}

		private void menuItemUpper_Click(object sender, System.EventArgs e)
		{
			// Forwards the Upper key to the current view's buttonUp_Click; states without a case
			// ignore the key.
			switch(menuNum)
			{
				case MenuNum.UseHistory :
					useHistory.buttonUp_Click(sender, e);
					break;
				case MenuNum.InitErrorCountView :
					mInitErrorCountView.buttonUp_Click(sender, e);
					break;
				case MenuNum.UserPassWordChangeView :
					mUserPassWordChangeView.buttonUp_Click(sender, e);
					break;
				case MenuNum.UserPassWordCheckView :
					mUserPassWordCheckView.buttonUp_Click(sender, e);
					break;					
				case MenuNum.VersionInfo :
					versionInfo.buttonUp_Click(sender, e);
					break;
				case MenuNum.SerialNumberView :
					mSerialNumberView.buttonUp_Click(sender, e);
					break;
				case MenuNum.Help :
					help.buttonUp_Click(sender, e);
					break;					
				case MenuNum.DetailUseHistory :
					detailUseHistory.buttonUp_Click(sender, e);
					break;					
				case MenuNum.TimeSetting :
					timeSetting.buttonUp_Click(sender, e);
					break;
			}
		}

		private void menuItemYes_Click(object sender, System.EventArgs e)
		{
			// Both the OK/Cancel and the Yes/No menus land here and in the No handler; only the
			// yes-no message view and the setup view react.
			switch(menuNum)
			{
				case MenuNum.DisplayMsgYesNo :
					displayMsgYesNo.menuItemYes_Click(sender, e);
					break;
				case MenuNum.UserPassWordSetView :
					mUserPassWordSetView.menuItemYes_Click(sender, e);
					break;
			}
			
		}

		private void menuItemNo_Click(object sender, System.EventArgs e)
		{
			switch(menuNum)
			{
				case MenuNum.DisplayMsgYesNo :
					displayMsgYesNo.menuItemNo_Click(sender, e);
					break;
				case MenuNum.UserPassWordSetView :
					mUserPassWordSetView.menuItemNo_Click(sender, e);
					break;
			}
		}

		private void DisplayMenu()
		{
			// Picks the soft-key menu for menuNum. Two choices depend on other state: the change
			// view drops Upper while the issue state is N, and the setup view in mode 2 offers
			// OK/Exit instead of OK/Cancel. Main, PinInput and any value without a case get the
			// exit-only menu.
			switch(menuNum)
			{
				case MenuNum.UseHistory :
					Menu = mainMenuMenuUpper;
					break;
				case MenuNum.InitErrorCountView :
					Menu = mainMenuOkUpper;
					break;
				case MenuNum.UserPassWordChangeView :
					// 미발급일 때 비밀번호 설정부터 넘어갈 경우
					if(otpIssueCreated.Equals(OTP_ISSUE_CREATED_N))
					{
						Menu = mainMenuOk;
					}
					else
					{
						Menu = mainMenuOkUpper;
					}
					break;
				case MenuNum.VersionInfo :
					Menu = mainMenuUpperTime;
					break;
				case MenuNum.SerialNumberView :
					Menu = mainMenuMenuUpper;
					break;
				case MenuNum.Help :
					Menu = mainMenuMenuUpper;
					break;
				case MenuNum.OtpView :
					Menu = mainMenuMenuTime;
					break;
				case MenuNum.DetailUseHistory :
					Menu = mainMenuMenuUpper;
					break;
				case MenuNum.DisplayMsgYesNo :
					Menu = mainMenuYesNo;
					break;	
				case MenuNum.SerialNumberIssueView :
					Menu = mainMenuOkExit;
					break;
				case MenuNum.PinInputSub :
					Menu = mainMenuOkExit;
					break;
				case MenuNum.UserPassWordSetView :
					if(mUserPassWordSetView.nIndex == 2)
					{
						Menu = mainMenuOkExit;
					}
					else 
					{
						Menu = mainMenuOkCancel;
					}					
					break;
				case MenuNum.UserPassWordCheckView :
					Menu = mainMenuOkUpper;
					break;
				case MenuNum.DisplayMsg :
					Menu = mainMenuOk;
					break;				
				case MenuNum.TimeSetting :
					Menu = mainMenuMenuUpper;
					break;
				default :
					Menu = mainMenuExit;
					break;
			}
		}

		// 화면 크기에 맞게 메인 패널 크기 설정
		private void MainForm_Load(object sender, System.EventArgs e)
		{
			// InitializeComponent wires this to Activated rather than Load, so mainPanel is
			// resized to the form each time the form is activated, not only once.
			screenWidth = this.Width;
			screenHeight = this.Height;
			mainPanel.Width = screenWidth;
			mainPanel.Height = screenHeight;
			mainPanel.Location = new Point(0,0);

		}


		/// <summary>
		/// 사용되고 있는 모든 리소스를 정리합니다.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Only the designer's components container is released here; base.Dispose takes care
			// of the form's controls.
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form 디자이너에서 생성한 코드
		/// <summary>
		/// 디자이너 지원에 필요한 메서드입니다. 
		/// 이 메서드의 내용을 코드 편집기로 수정하지 마십시오.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
			this.mainPanel = new System.Windows.Forms.Panel();
			this.inputPanel = new Microsoft.WindowsCE.Forms.InputPanel();
			this.SuspendLayout();
			// 
			// mainPanel
			// 
			resources.ApplyResources(this.mainPanel, "mainPanel");
			this.mainPanel.Name = "mainPanel";
			// 
			// MainForm
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.mainPanel);
			this.MinimizeBox = false;
			this.Name = "MainForm";
			this.Activated += new System.EventHandler(this.MainForm_Load);
			this.ResumeLayout(false);

		}
		#endregion

	}
}
