using System.Text;

namespace V
{
    /// <summary>
    /// The pool that ci.cs reads: each string at its byte offset, in UTF-16 (agq).
    /// Offsets that no called method reads stay zero.
    /// </summary>
    internal sealed partial class ci
    {
        private static readonly Encoding agq = Encoding.Unicode;

        private static readonly byte[] agp = Pool(new (int, string)[]
        {
            (28, "en"), // bgv
            (118, "sk"), // bfd
            (186, "ru"), // bfc
            (252, "pl"), // bfb
            (398, "update.json"), // beg
            (536, "z"), // beu
            (796, "NorreriaSetup.exe"), // bef
            (822, ".exe"), // bkf
            (1124, "uk"), // bgw
            (1166, "SOFTWARE"), // bun
            (1306, "nl"), // bfa
            (1388, "+00000000000000"), // bko
            (1684, "Norreria"), // beb
            (1718, "="), // beq
            (1766, "KMGTPE"), // bof
            (1778, "1.0.3.2"), // bea
            (1882, "licKey.dat"), // boe
            (2008, "Wrong StatusChanged value"), // bnd
            (2190, "es"), // bez
            (2192, "status"), // bfk
            (2252, "Client"), // bec
            (2332, "SOFTWARE"), // boc
            (2546, "fr"), // bex
            (2680, "Settings"), // bee
            (2830, "Error_FieldsIsEmpty"), // bkr
            (2944, "Filters"), // bed
            (3174, "NorreriaClient"), // bnu
            (3438, "&utm_campaign=lang_{0}_client_app"), // beh
            (3476, "{0}"), // bok
            (3556, "ExportToExcel: Null or empty input table!\n"), // bhq
            (3640, "Wrong IsNew value"), // bna
            (3720, "---"), // bev
            (3872, "Activation_Timeout_Msg"), // blc
            (3932, "_999-"), // bet
            (4178, "__"), // bep
            (4182, "Q"), // beo
            (4328, "Wrong Name value"), // bmn
            (4390, "AppStatusString"), // bjn
            (4390, "AppStatus"), // bjp
            (4396, "StatusString"), // bni
            (4524, "\\"), // bfr
            (4808, "Wrong Deleted value"), // bmy
            (4846, "MPort"), // bnz
            (5310, "reldat"), // bfq
            (5424, "Wrong StatusInt value"), // bmx
            (5436, "StatusInt"), // bnf
            (5520, "^[0-9+-]+$"), // bkm
            (5574, "licnum"), // bfo
            (5610, "{0:0.##} {1}B"), // bom
            (5704, "actver"), // bfn
            (5924, "actdat"), // bfm
            (5988, "Unknown status"), // bjo
            (6042, "expire"), // bfl
            (6230, "^\\+?\\(?[0-9]{1,3}\\)?[- ]?\\d{4,14}$"), // bkn
            (6338, "Stream is null."), // bmk
            (6772, "Wrong CustomApp value"), // bnb
            (6824, "Wrong AppCategoryId value"), // bmw
            (6934, "Error_PhoneNumberIsNotValid"), // bkp
            (6988, "Binary converter is null"), // bmj
            (7046, "&x-referral="), // bel
            (7242, "StatusInt"), // bmu
            (7408, "tf8"), // bnj
            (7652, "Status_LastConfirmedValue"), // bnh
            (7774, " - code: "), // blv
            (7792, "AppsMenu"), // bjy
            (7982, "--89"), // ber
            (8674, "Requests"), // bhn
            (8886, "SilentRun"), // blr
            (9066, "ExportToExcel:\r\n"), // bht
            (9124, "Tray_Menu_Exit"), // blx
            (9358, "ServerApi_ResponseCode_Unknown"), // bns
            (9586, "Tray_Menu_Settings"), // blw
            (9916, "https://vendor.example/shop/?"), // bei
            (10048, "ServerApi_ResponseCode416"), // bnr
            (10254, "https://test.vendor.example/api/actions"), // bdz
            (10498, "Unknown app"), // bjm
            (10596, "ServerApi_ResponseCode406"), // bnq
            (10654, "ExportToExcel: Excel file could not be saved! Check filepath.\n"), // bhs
            (11328, "Export successful"), // bhr
            (11614, "Error_InvalidEmailInput"), // bkq
            (11984, "ServerApi_ResponseCode404"), // bnp
            (12360, "ServerApi_ResponseCode403"), // bno
            (12572, "DeleteApp"), // bjw
            (12898, "ServerApi_ResponseCode402"), // bnn
            (13036, "tf-8"), // bnk
            (13356, "Wrong BorderBoxShow value"), // bne
            (13366, " B"), // bol
            (13550, "RefID"), // bfj
            (14088, "Wrong BinPath value"), // bmz
            (14444, "ServerApi_ResponseCode500"), // bnl
            (14942, "AppIsNew"), // bjs
            (15012, "application/x-www-form-urlencoded"), // bnw
            (15144, "StatusBool"), // bng
            (15594, "AppIsBorderBox"), // bjv
            (15840, "NotNew"), // bjt
            (15852, "X-Client-Source"), // bnt
            (15926, "SubOK"), // bob
            (16002, "UILng"), // boa
            (16216, "AppExePath"), // bjr
            (16348, "appver"), // bfp
            (16600, "RegOK"), // bny
            (16624, "CanFilter"), // bjq
            (16816, "en-US"), // bod
            (17072, "J"), // bes
            (17644, "Tray_Menu_Support"), // bly
            (17678, "de"), // bey
            (17756, "X-Referral"), // bnv
            (17822, "sys"), // bgs
            (18002, "AppId"), // bjk
            (18230, "{0:F0}"), // boj
            (18288, "{0:F0}"), // boi
            (18500, "{0:F1}"), // bog
            (19088, "AppName"), // bjl
            (19246, "{0:F0}"), // boh
            (19394, "POST"), // bnx
            (19606, "Tray_Menu_Check_Updates"), // blz
            (20456, "&vers="), // ben
            (20726, "&dd="), // bem
            (20910, "ServerApi_ResponseCode400"), // bnm
            (21002, "&x-lang={0}"), // bek
            (21734, "adl_source=exe"), // bej
            (21910, "AppIsCustom"), // bju
            (22102, "Error_FileIsNotExecutable"), // bkh
            (22178, ".com"), // bkg
            (22224, "Wrong CanFilter value"), // bnc
            (22678, "https://vendor.example/api/actions"), // bdy
            (22746, "-1"), // Н
            (22750, "true"), // Џ
            (22758, "pt"), // ι
            (22762, " ("), // agz
            (22766, ")"), // ª
            (22768, "Feedback_ConnectionError"), // aha
            (22816, "Registration_Success_Caption"), // agu
            (22872, "Registration_Success_Message"), // agv
            (22928, "Registration_WrongData_Caption"), // agw
            (22988, "Registration_WrongData_Message"), // agx
            (23048, "Registration_ConnectionError"), // agy
            (23104, "FilterName_"), // bdr
            (23126, "Unknown"), // bdq
            (23140, "ThreatType_"), // bdp
            (23162, "FilterDescription_"), // bdj
            (23198, ""), // bdk
            (23198, "AppCategory_"), // bdh
            (23222, "Unknown"), // bdi
            (23236, "AppStatus_"), // bdg
            (23256, "Norreria Sussy-baka :sus:"), // bds
        });

        private static byte[] Pool((int, string)[] entries)
        {
            var pool = new byte[23306];
            foreach (var (offset, text) in entries)
            {
                agq.GetBytes(text, 0, text.Length, pool, offset);
            }
            return pool;
        }

        internal static string bdy() { return agq.GetString(agp, 22678, 68); }
        internal static string Н() { return agq.GetString(agp, 22746, 4); }
        internal static string Џ() { return agq.GetString(agp, 22750, 8); }
        internal static string ι() { return agq.GetString(agp, 22758, 4); }
        internal static string agz() { return agq.GetString(agp, 22762, 4); }
        internal static string ª() { return agq.GetString(agp, 22766, 2); }
        internal static string aha() { return agq.GetString(agp, 22768, 48); }
        internal static string agu() { return agq.GetString(agp, 22816, 56); }
        internal static string agv() { return agq.GetString(agp, 22872, 56); }
        internal static string agw() { return agq.GetString(agp, 22928, 60); }
        internal static string agx() { return agq.GetString(agp, 22988, 60); }
        internal static string agy() { return agq.GetString(agp, 23048, 56); }
        internal static string bdr() { return agq.GetString(agp, 23104, 22); }
        internal static string bdq() { return agq.GetString(agp, 23126, 14); }
        internal static string bdp() { return agq.GetString(agp, 23140, 22); }
        internal static string bdj() { return agq.GetString(agp, 23162, 36); }
        internal static string bdk() { return agq.GetString(agp, 23198, 0); }
        internal static string bdh() { return agq.GetString(agp, 23198, 24); }
        internal static string bdi() { return agq.GetString(agp, 23222, 14); }
        internal static string bdg() { return agq.GetString(agp, 23236, 20); }
        internal static string bds() { return agq.GetString(agp, 23256, 50); }
    }
}
