// Made by make-resource-designer.sh from the resources, with aapt: the ids of the app's layouts,
// drawables and views.
[assembly: global::Android.Runtime.ResourceDesignerAttribute("BusTickets.Resource", IsApplication = true)]

namespace BusTickets
{
	public partial class Resource
	{
		public partial class Drawable
		{
			public const int blue = 0x7f020000;
			public const int blue_conn = 0x7f020001;
			public const int bluecard = 0x7f020002;
			public const int bluecardIn = 0x7f020003;
			public const int bluedisc = 0x7f020004;
			public const int cashofftranspsmaller = 0x7f020005;
			public const int cashontranspsmaller = 0x7f020006;
			public const int ic_sync_problem_deepskyBlue_48dp = 0x7f020007;
		}
		public partial class Id
		{
			public const int ButtonCantitate = 0x7f040047;
			public const int CursaTextView = 0x7f040020;
			public const int EdPwd = 0x7f040024;
			public const int EdUser = 0x7f040023;
			public const int FabBtDev = 0x7f040030;
			public const int FrMain = 0x7f040051;
			public const int LayoutCursa = 0x7f04001f;
			public const int LayoutLoc = 0x7f040021;
			public const int LayoutTraseu = 0x7f040055;
			public const int LocalitateSpinner = 0x7f040022;
			public const int RadioButtonDisc0 = 0x7f040043;
			public const int ShowProg = 0x7f04003a;
			public const int ShowProgTrLocked = 0x7f040033;
			public const int btAboCancel = 0x7f04000b;
			public const int btAboOk = 0x7f04000a;
			public const int btCasaMin = 0x7f04001a;
			public const int btCasaPlus = 0x7f04001c;
			public const int btConfCancel = 0x7f04001e;
			public const int btConfOK = 0x7f04001d;
			public const int btConfig = 0x7f04002a;
			public const int btCursaDn = 0x7f040035;
			public const int btLocPlecDn = 0x7f04003d;
			public const int btLocPlecUp = 0x7f04003b;
			public const int btLocSosDn = 0x7f040040;
			public const int btLocSosUp = 0x7f04003e;
			public const int btLocal = 0x7f040041;
			public const int btLogin = 0x7f040029;
			public const int btRefreshStat = 0x7f04002c;
			public const int btSpinBilMinus = 0x7f04004c;
			public const int btSpinBilPlus = 0x7f04004e;
			public const int btStart = 0x7f04004a;
			public const int btncan = 0x7f040027;
			public const int btnok = 0x7f040026;
			public const int butPrintBon = 0x7f040048;
			public const int button3 = 0x7f040049;
			public const int button4 = 0x7f040042;
			public const int button6 = 0x7f040037;
			public const int button7 = 0x7f040038;
			public const int buttonTraseu = 0x7f04002b;
			public const int chkAntet = 0x7f040017;
			public const int chkControlor = 0x7f040015;
			public const int chkTVA = 0x7f040016;
			public const int ed95 = 0x7f040013;
			public const int edBlueSN = 0x7f040014;
			public const int edDb = 0x7f04000d;
			public const int edIdBilFt = 0x7f040011;
			public const int edIdGrup = 0x7f040010;
			public const int edTcpIP = 0x7f04000e;
			public const int edTcpPort = 0x7f04000f;
			public const int edTimerAb = 0x7f040012;
			public const int edWeb = 0x7f04000c;
			public const int imgCash = 0x7f04004f;
			public const int localitateTextView = 0x7f040000;
			public const int pb = 0x7f040052;
			public const int pbBlueScan = 0x7f040031;
			public const int radioButton1 = 0x7f040044;
			public const int radioButton2 = 0x7f040045;
			public const int radioButton3 = 0x7f040046;
			public const int rbConf1 = 0x7f040018;
			public const int rbConf2 = 0x7f040019;
			public const int soldNrcTextView = 0x7f040002;
			public const int soldNruTextView = 0x7f040003;
			public const int soldTextView = 0x7f040001;
			public const int soldTotalTextView = 0x7f040004;
			public const int spBileteCursa = 0x7f04004d;
			public const int spCurse = 0x7f040036;
			public const int spLocPl = 0x7f04003c;
			public const int spLocSos = 0x7f04003f;
			public const int spinnerTrasee = 0x7f040034;
			public const int tPb = 0x7f040053;
			public const int textSofer = 0x7f040028;
			public const int textView1872 = 0x7f040050;
			public const int textViewNfcDevice = 0x7f040032;
			public const int tvAboCalatorii = 0x7f040007;
			public const int tvAboInterval = 0x7f040006;
			public const int tvAboNume = 0x7f040005;
			public const int tvAboPlec = 0x7f040008;
			public const int tvAboSos = 0x7f040009;
			public const int tvInv = 0x7f040025;
			public const int tvTraseuSpinner = 0x7f040056;
			public const int txtCIF = 0x7f04002f;
			public const int txtCasa = 0x7f04001b;
			public const int txtCotaTVA = 0x7f04002e;
			public const int txtNrBil = 0x7f04004b;
			public const int txtSerieCasa = 0x7f04002d;
			public const int txtTit = 0x7f040039;
			public const int txtView = 0x7f040054;
		}
		public partial class Layout
		{
			public const int BileteLayout = 0x7f030000;
			public const int CardAbo = 0x7f030001;
			public const int Config = 0x7f030002;
			public const int CurseSpin = 0x7f030003;
			public const int LocSpinner = 0x7f030004;
			public const int login = 0x7f030005;
			public const int Main = 0x7f030006;
			public const int MyListView = 0x7f030007;
			public const int TraseeSpinner = 0x7f030008;
		}
	}
}
