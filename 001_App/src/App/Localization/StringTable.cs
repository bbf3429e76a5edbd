/*
 * Holds a fixed set of 386 texts as UTF-8 bytes packed end to end in one shared byte array, and
 * hands each one out through its own numbered accessor. Each accessor first checks a shared cache
 * slot with the same number and returns the string stored there. If the slot is still null, it
 * passes its slot number, byte offset and byte length to one private decoder. The decoder turns
 * that slice into a string and stores it in the slot, so later calls skip decoding. Both static
 * arrays are assigned outside this class and must be in place before the first accessor runs.
 */
using System;
using System.Text;

namespace App.Localization {
     /// <summary>
     /// LayoutKind.Auto lets the runtime order instance fields as it likes, and CharSet only
     /// matters when something is marshalled; this class declares only static fields, so neither
     /// setting changes how its data is stored.
     /// </summary>
     [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
     internal class StringTable {
          /// <summary>
          /// Holds the UTF-8 bytes of every text back to back, with no separators and no length
          /// prefixes. The slices start at 0 and run without gaps or overlaps up to Text385, which
          /// ends at byte 10207, so the array must hold at least 10208 bytes. It is never assigned
          /// here; if it is still null when a slot is first decoded, GetString throws.
          /// </summary>
          static internal System.Byte[] Data;
          /// <summary>
          /// Has one slot per accessor, indexed 0 to 385, so it needs a length of at least 386. A
          /// null slot means that text has not been decoded yet. The array is never created here,
          /// so calling any accessor while it is null throws a NullReferenceException.
          /// </summary>
          static internal System.String[] Cache;
          /// <summary>
          /// Decodes one slice of Data and stores the result in the given slot. The offset and
          /// length count bytes, not characters, so a slice of 4 bytes can become fewer than 4
          /// chars. The slot index is separate from the offset, so an accessor that passed the
          /// wrong index would fill, and later read from, another accessor's slot.
          /// </summary>
          static private System.String DecodeString(System.Int32 index, System.Int32 offset, System.Int32 length) {
               // Encoding.UTF8 replaces invalid byte sequences with U+FFFD instead of throwing, so
               // a slice that cuts through a multibyte character still decodes. A slice that runs
               // past the end of Data throws ArgumentOutOfRangeException, and in that case nothing
               // is stored in the cache.
               System.String text = System.Text.Encoding.UTF8.GetString(App.Localization.StringTable.Data, offset, length);
               // Writing the slot before returning is what makes the next call take the cached
               // branch. If two threads both find the slot null, both decode and both write, and
               // each caller may receive a different string object with the same content.
               App.Localization.StringTable.Cache[index] = text;
               return text;
          }
          /// <summary>
          /// Reads bytes 0–108 (109 bytes). Its end at 109 is exactly where Text1 starts.
          /// </summary>
          static public System.String Text0() {
               // The ?? returns the cached string when the slot is filled and decodes only when it
               // is null. Every accessor below repeats this shape with its own slot number, offset
               // and length.
               return App.Localization.StringTable.Cache[0] ?? App.Localization.StringTable.DecodeString(0, 0, 109);
          }
          /// <summary>
          /// Reads bytes 109–130 (22 bytes), directly after Text0's slice.
          /// </summary>
          static public System.String Text1() {
               return App.Localization.StringTable.Cache[1] ?? App.Localization.StringTable.DecodeString(1, 109, 22);
          }
          /// <summary>
          /// Reads the single byte 131.
          /// </summary>
          static public System.String Text2() {
               return App.Localization.StringTable.Cache[2] ?? App.Localization.StringTable.DecodeString(2, 131, 1);
          }
          /// <summary>
          /// Has length 0, so it decodes to an empty string at offset 132. That result is not null,
          /// so it is cached after the first call, and Text4 starts at the same offset.
          /// </summary>
          static public System.String Text3() {
               return App.Localization.StringTable.Cache[3] ?? App.Localization.StringTable.DecodeString(3, 132, 0);
          }
          /// <summary>
          /// Reads byte 132, the same offset that Text3 reports with length 0.
          /// </summary>
          static public System.String Text4() {
               return App.Localization.StringTable.Cache[4] ?? App.Localization.StringTable.DecodeString(4, 132, 1);
          }
          /// <summary>
          /// Reads the single byte 133.
          /// </summary>
          static public System.String Text5() {
               return App.Localization.StringTable.Cache[5] ?? App.Localization.StringTable.DecodeString(5, 133, 1);
          }
          /// <summary>
          /// Reads bytes 134–137 (4 bytes).
          /// </summary>
          static public System.String Text6() {
               return App.Localization.StringTable.Cache[6] ?? App.Localization.StringTable.DecodeString(6, 134, 4);
          }
          /// <summary>
          /// Reads bytes 138–141 (4 bytes).
          /// </summary>
          static public System.String Text7() {
               return App.Localization.StringTable.Cache[7] ?? App.Localization.StringTable.DecodeString(7, 138, 4);
          }
          /// <summary>
          /// Reads bytes 142–147 (6 bytes).
          /// </summary>
          static public System.String Text8() {
               return App.Localization.StringTable.Cache[8] ?? App.Localization.StringTable.DecodeString(8, 142, 6);
          }
          /// <summary>
          /// Reads bytes 148–150 (3 bytes).
          /// </summary>
          static public System.String Text9() {
               return App.Localization.StringTable.Cache[9] ?? App.Localization.StringTable.DecodeString(9, 148, 3);
          }
          /// <summary>
          /// Reads bytes 151–182 (32 bytes).
          /// </summary>
          static public System.String Text10() {
               return App.Localization.StringTable.Cache[10] ?? App.Localization.StringTable.DecodeString(10, 151, 32);
          }
          /// <summary>
          /// Reads the single byte 183.
          /// </summary>
          static public System.String Text11() {
               return App.Localization.StringTable.Cache[11] ?? App.Localization.StringTable.DecodeString(11, 183, 1);
          }
          /// <summary>
          /// Reads bytes 184–227 (44 bytes).
          /// </summary>
          static public System.String Text12() {
               return App.Localization.StringTable.Cache[12] ?? App.Localization.StringTable.DecodeString(12, 184, 44);
          }
          /// <summary>
          /// Reads bytes 228–236 (9 bytes).
          /// </summary>
          static public System.String Text13() {
               return App.Localization.StringTable.Cache[13] ?? App.Localization.StringTable.DecodeString(13, 228, 9);
          }
          /// <summary>
          /// Reads the single byte 237.
          /// </summary>
          static public System.String Text14() {
               return App.Localization.StringTable.Cache[14] ?? App.Localization.StringTable.DecodeString(14, 237, 1);
          }
          /// <summary>
          /// Reads bytes 238–239 (2 bytes).
          /// </summary>
          static public System.String Text15() {
               return App.Localization.StringTable.Cache[15] ?? App.Localization.StringTable.DecodeString(15, 238, 2);
          }
          /// <summary>
          /// Reads bytes 240–241 (2 bytes).
          /// </summary>
          static public System.String Text16() {
               return App.Localization.StringTable.Cache[16] ?? App.Localization.StringTable.DecodeString(16, 240, 2);
          }
          /// <summary>
          /// Reads the single byte 242.
          /// </summary>
          static public System.String Text17() {
               return App.Localization.StringTable.Cache[17] ?? App.Localization.StringTable.DecodeString(17, 242, 1);
          }
          /// <summary>
          /// Reads bytes 243–256 (14 bytes).
          /// </summary>
          static public System.String Text18() {
               return App.Localization.StringTable.Cache[18] ?? App.Localization.StringTable.DecodeString(18, 243, 14);
          }
          /// <summary>
          /// Reads bytes 257–291 (35 bytes).
          /// </summary>
          static public System.String Text19() {
               return App.Localization.StringTable.Cache[19] ?? App.Localization.StringTable.DecodeString(19, 257, 35);
          }
          /// <summary>
          /// Reads bytes 292–362 (71 bytes).
          /// </summary>
          static public System.String Text20() {
               return App.Localization.StringTable.Cache[20] ?? App.Localization.StringTable.DecodeString(20, 292, 71);
          }
          /// <summary>
          /// Reads bytes 363–370 (8 bytes).
          /// </summary>
          static public System.String Text21() {
               return App.Localization.StringTable.Cache[21] ?? App.Localization.StringTable.DecodeString(21, 363, 8);
          }
          /// <summary>
          /// Reads bytes 371–377 (7 bytes).
          /// </summary>
          static public System.String Text22() {
               return App.Localization.StringTable.Cache[22] ?? App.Localization.StringTable.DecodeString(22, 371, 7);
          }
          /// <summary>
          /// Reads bytes 378–534 (157 bytes), one of the longer slices.
          /// </summary>
          static public System.String Text23() {
               return App.Localization.StringTable.Cache[23] ?? App.Localization.StringTable.DecodeString(23, 378, 157);
          }
          /// <summary>
          /// Reads bytes 535–545 (11 bytes).
          /// </summary>
          static public System.String Text24() {
               return App.Localization.StringTable.Cache[24] ?? App.Localization.StringTable.DecodeString(24, 535, 11);
          }
          /// <summary>
          /// Reads bytes 546–632 (87 bytes).
          /// </summary>
          static public System.String Text25() {
               return App.Localization.StringTable.Cache[25] ?? App.Localization.StringTable.DecodeString(25, 546, 87);
          }
          /// <summary>
          /// Reads bytes 633–637 (5 bytes).
          /// </summary>
          static public System.String Text26() {
               return App.Localization.StringTable.Cache[26] ?? App.Localization.StringTable.DecodeString(26, 633, 5);
          }
          /// <summary>
          /// Reads bytes 638–641 (4 bytes).
          /// </summary>
          static public System.String Text27() {
               return App.Localization.StringTable.Cache[27] ?? App.Localization.StringTable.DecodeString(27, 638, 4);
          }
          /// <summary>
          /// Reads bytes 642–940 (299 bytes), the second longest slice after Text114.
          /// </summary>
          static public System.String Text28() {
               return App.Localization.StringTable.Cache[28] ?? App.Localization.StringTable.DecodeString(28, 642, 299);
          }
          /// <summary>
          /// Reads bytes 941–942 (2 bytes).
          /// </summary>
          static public System.String Text29() {
               return App.Localization.StringTable.Cache[29] ?? App.Localization.StringTable.DecodeString(29, 941, 2);
          }
          /// <summary>
          /// Reads bytes 943–954 (12 bytes).
          /// </summary>
          static public System.String Text30() {
               return App.Localization.StringTable.Cache[30] ?? App.Localization.StringTable.DecodeString(30, 943, 12);
          }
          /// <summary>
          /// Reads bytes 955–963 (9 bytes).
          /// </summary>
          static public System.String Text31() {
               return App.Localization.StringTable.Cache[31] ?? App.Localization.StringTable.DecodeString(31, 955, 9);
          }
          /// <summary>
          /// Reads bytes 964–972 (9 bytes).
          /// </summary>
          static public System.String Text32() {
               return App.Localization.StringTable.Cache[32] ?? App.Localization.StringTable.DecodeString(32, 964, 9);
          }
          /// <summary>
          /// Reads bytes 973–1001 (29 bytes).
          /// </summary>
          static public System.String Text33() {
               return App.Localization.StringTable.Cache[33] ?? App.Localization.StringTable.DecodeString(33, 973, 29);
          }
          /// <summary>
          /// Reads bytes 1002–1021 (20 bytes).
          /// </summary>
          static public System.String Text34() {
               return App.Localization.StringTable.Cache[34] ?? App.Localization.StringTable.DecodeString(34, 1002, 20);
          }
          /// <summary>
          /// Reads bytes 1022–1027 (6 bytes).
          /// </summary>
          static public System.String Text35() {
               return App.Localization.StringTable.Cache[35] ?? App.Localization.StringTable.DecodeString(35, 1022, 6);
          }
          /// <summary>
          /// Reads bytes 1028–1139 (112 bytes).
          /// </summary>
          static public System.String Text36() {
               return App.Localization.StringTable.Cache[36] ?? App.Localization.StringTable.DecodeString(36, 1028, 112);
          }
          /// <summary>
          /// Reads bytes 1140–1159 (20 bytes).
          /// </summary>
          static public System.String Text37() {
               return App.Localization.StringTable.Cache[37] ?? App.Localization.StringTable.DecodeString(37, 1140, 20);
          }
          /// <summary>
          /// Reads bytes 1160–1204 (45 bytes).
          /// </summary>
          static public System.String Text38() {
               return App.Localization.StringTable.Cache[38] ?? App.Localization.StringTable.DecodeString(38, 1160, 45);
          }
          /// <summary>
          /// Reads bytes 1205–1210 (6 bytes).
          /// </summary>
          static public System.String Text39() {
               return App.Localization.StringTable.Cache[39] ?? App.Localization.StringTable.DecodeString(39, 1205, 6);
          }
          /// <summary>
          /// Reads bytes 1211–1222 (12 bytes).
          /// </summary>
          static public System.String Text40() {
               return App.Localization.StringTable.Cache[40] ?? App.Localization.StringTable.DecodeString(40, 1211, 12);
          }
          /// <summary>
          /// Reads bytes 1223–1253 (31 bytes).
          /// </summary>
          static public System.String Text41() {
               return App.Localization.StringTable.Cache[41] ?? App.Localization.StringTable.DecodeString(41, 1223, 31);
          }
          /// <summary>
          /// Reads bytes 1254–1260 (7 bytes).
          /// </summary>
          static public System.String Text42() {
               return App.Localization.StringTable.Cache[42] ?? App.Localization.StringTable.DecodeString(42, 1254, 7);
          }
          /// <summary>
          /// Reads the single byte 1261.
          /// </summary>
          static public System.String Text43() {
               return App.Localization.StringTable.Cache[43] ?? App.Localization.StringTable.DecodeString(43, 1261, 1);
          }
          /// <summary>
          /// Reads bytes 1262–1269 (8 bytes).
          /// </summary>
          static public System.String Text44() {
               return App.Localization.StringTable.Cache[44] ?? App.Localization.StringTable.DecodeString(44, 1262, 8);
          }
          /// <summary>
          /// Reads bytes 1270–1282 (13 bytes).
          /// </summary>
          static public System.String Text45() {
               return App.Localization.StringTable.Cache[45] ?? App.Localization.StringTable.DecodeString(45, 1270, 13);
          }
          /// <summary>
          /// Reads bytes 1283–1301 (19 bytes).
          /// </summary>
          static public System.String Text46() {
               return App.Localization.StringTable.Cache[46] ?? App.Localization.StringTable.DecodeString(46, 1283, 19);
          }
          /// <summary>
          /// Reads bytes 1302–1329 (28 bytes).
          /// </summary>
          static public System.String Text47() {
               return App.Localization.StringTable.Cache[47] ?? App.Localization.StringTable.DecodeString(47, 1302, 28);
          }
          /// <summary>
          /// Reads bytes 1330–1346 (17 bytes).
          /// </summary>
          static public System.String Text48() {
               return App.Localization.StringTable.Cache[48] ?? App.Localization.StringTable.DecodeString(48, 1330, 17);
          }
          /// <summary>
          /// Reads bytes 1347–1353 (7 bytes).
          /// </summary>
          static public System.String Text49() {
               return App.Localization.StringTable.Cache[49] ?? App.Localization.StringTable.DecodeString(49, 1347, 7);
          }
          /// <summary>
          /// Reads bytes 1354–1377 (24 bytes).
          /// </summary>
          static public System.String Text50() {
               return App.Localization.StringTable.Cache[50] ?? App.Localization.StringTable.DecodeString(50, 1354, 24);
          }
          /// <summary>
          /// Reads bytes 1378–1388 (11 bytes).
          /// </summary>
          static public System.String Text51() {
               return App.Localization.StringTable.Cache[51] ?? App.Localization.StringTable.DecodeString(51, 1378, 11);
          }
          /// <summary>
          /// Reads bytes 1389–1428 (40 bytes).
          /// </summary>
          static public System.String Text52() {
               return App.Localization.StringTable.Cache[52] ?? App.Localization.StringTable.DecodeString(52, 1389, 40);
          }
          /// <summary>
          /// Reads bytes 1429–1436 (8 bytes).
          /// </summary>
          static public System.String Text53() {
               return App.Localization.StringTable.Cache[53] ?? App.Localization.StringTable.DecodeString(53, 1429, 8);
          }
          /// <summary>
          /// Reads bytes 1437–1451 (15 bytes).
          /// </summary>
          static public System.String Text54() {
               return App.Localization.StringTable.Cache[54] ?? App.Localization.StringTable.DecodeString(54, 1437, 15);
          }
          /// <summary>
          /// Reads bytes 1452–1456 (5 bytes).
          /// </summary>
          static public System.String Text55() {
               return App.Localization.StringTable.Cache[55] ?? App.Localization.StringTable.DecodeString(55, 1452, 5);
          }
          /// <summary>
          /// Reads bytes 1457–1525 (69 bytes).
          /// </summary>
          static public System.String Text56() {
               return App.Localization.StringTable.Cache[56] ?? App.Localization.StringTable.DecodeString(56, 1457, 69);
          }
          /// <summary>
          /// Reads bytes 1526–1529 (4 bytes).
          /// </summary>
          static public System.String Text57() {
               return App.Localization.StringTable.Cache[57] ?? App.Localization.StringTable.DecodeString(57, 1526, 4);
          }
          /// <summary>
          /// Reads bytes 1530–1538 (9 bytes).
          /// </summary>
          static public System.String Text58() {
               return App.Localization.StringTable.Cache[58] ?? App.Localization.StringTable.DecodeString(58, 1530, 9);
          }
          /// <summary>
          /// Reads bytes 1539–1543 (5 bytes).
          /// </summary>
          static public System.String Text59() {
               return App.Localization.StringTable.Cache[59] ?? App.Localization.StringTable.DecodeString(59, 1539, 5);
          }
          /// <summary>
          /// Reads bytes 1544–1578 (35 bytes).
          /// </summary>
          static public System.String Text60() {
               return App.Localization.StringTable.Cache[60] ?? App.Localization.StringTable.DecodeString(60, 1544, 35);
          }
          /// <summary>
          /// Reads bytes 1579–1594 (16 bytes).
          /// </summary>
          static public System.String Text61() {
               return App.Localization.StringTable.Cache[61] ?? App.Localization.StringTable.DecodeString(61, 1579, 16);
          }
          /// <summary>
          /// Reads bytes 1595–1604 (10 bytes).
          /// </summary>
          static public System.String Text62() {
               return App.Localization.StringTable.Cache[62] ?? App.Localization.StringTable.DecodeString(62, 1595, 10);
          }
          /// <summary>
          /// Reads bytes 1605–1614 (10 bytes).
          /// </summary>
          static public System.String Text63() {
               return App.Localization.StringTable.Cache[63] ?? App.Localization.StringTable.DecodeString(63, 1605, 10);
          }
          /// <summary>
          /// Reads bytes 1615–1622 (8 bytes).
          /// </summary>
          static public System.String Text64() {
               return App.Localization.StringTable.Cache[64] ?? App.Localization.StringTable.DecodeString(64, 1615, 8);
          }
          /// <summary>
          /// Reads bytes 1623–1666 (44 bytes).
          /// </summary>
          static public System.String Text65() {
               return App.Localization.StringTable.Cache[65] ?? App.Localization.StringTable.DecodeString(65, 1623, 44);
          }
          /// <summary>
          /// Reads bytes 1667–1691 (25 bytes).
          /// </summary>
          static public System.String Text66() {
               return App.Localization.StringTable.Cache[66] ?? App.Localization.StringTable.DecodeString(66, 1667, 25);
          }
          /// <summary>
          /// Reads bytes 1692–1701 (10 bytes).
          /// </summary>
          static public System.String Text67() {
               return App.Localization.StringTable.Cache[67] ?? App.Localization.StringTable.DecodeString(67, 1692, 10);
          }
          /// <summary>
          /// Reads bytes 1702–1752 (51 bytes).
          /// </summary>
          static public System.String Text68() {
               return App.Localization.StringTable.Cache[68] ?? App.Localization.StringTable.DecodeString(68, 1702, 51);
          }
          /// <summary>
          /// Reads bytes 1753–1796 (44 bytes).
          /// </summary>
          static public System.String Text69() {
               return App.Localization.StringTable.Cache[69] ?? App.Localization.StringTable.DecodeString(69, 1753, 44);
          }
          /// <summary>
          /// Reads bytes 1797–1856 (60 bytes).
          /// </summary>
          static public System.String Text70() {
               return App.Localization.StringTable.Cache[70] ?? App.Localization.StringTable.DecodeString(70, 1797, 60);
          }
          /// <summary>
          /// Reads bytes 1857–1881 (25 bytes).
          /// </summary>
          static public System.String Text71() {
               return App.Localization.StringTable.Cache[71] ?? App.Localization.StringTable.DecodeString(71, 1857, 25);
          }
          /// <summary>
          /// Reads bytes 1882–1898 (17 bytes).
          /// </summary>
          static public System.String Text72() {
               return App.Localization.StringTable.Cache[72] ?? App.Localization.StringTable.DecodeString(72, 1882, 17);
          }
          /// <summary>
          /// Reads bytes 1899–1929 (31 bytes).
          /// </summary>
          static public System.String Text73() {
               return App.Localization.StringTable.Cache[73] ?? App.Localization.StringTable.DecodeString(73, 1899, 31);
          }
          /// <summary>
          /// Reads bytes 1930–1933 (4 bytes).
          /// </summary>
          static public System.String Text74() {
               return App.Localization.StringTable.Cache[74] ?? App.Localization.StringTable.DecodeString(74, 1930, 4);
          }
          /// <summary>
          /// Reads bytes 1934–1956 (23 bytes).
          /// </summary>
          static public System.String Text75() {
               return App.Localization.StringTable.Cache[75] ?? App.Localization.StringTable.DecodeString(75, 1934, 23);
          }
          /// <summary>
          /// Reads bytes 1957–1979 (23 bytes).
          /// </summary>
          static public System.String Text76() {
               return App.Localization.StringTable.Cache[76] ?? App.Localization.StringTable.DecodeString(76, 1957, 23);
          }
          /// <summary>
          /// Reads bytes 1980–2052 (73 bytes).
          /// </summary>
          static public System.String Text77() {
               return App.Localization.StringTable.Cache[77] ?? App.Localization.StringTable.DecodeString(77, 1980, 73);
          }
          /// <summary>
          /// Reads bytes 2053–2109 (57 bytes).
          /// </summary>
          static public System.String Text78() {
               return App.Localization.StringTable.Cache[78] ?? App.Localization.StringTable.DecodeString(78, 2053, 57);
          }
          /// <summary>
          /// Reads bytes 2110–2149 (40 bytes).
          /// </summary>
          static public System.String Text79() {
               return App.Localization.StringTable.Cache[79] ?? App.Localization.StringTable.DecodeString(79, 2110, 40);
          }
          /// <summary>
          /// Reads bytes 2150–2166 (17 bytes).
          /// </summary>
          static public System.String Text80() {
               return App.Localization.StringTable.Cache[80] ?? App.Localization.StringTable.DecodeString(80, 2150, 17);
          }
          /// <summary>
          /// Reads bytes 2167–2174 (8 bytes).
          /// </summary>
          static public System.String Text81() {
               return App.Localization.StringTable.Cache[81] ?? App.Localization.StringTable.DecodeString(81, 2167, 8);
          }
          /// <summary>
          /// Reads bytes 2175–2197 (23 bytes).
          /// </summary>
          static public System.String Text82() {
               return App.Localization.StringTable.Cache[82] ?? App.Localization.StringTable.DecodeString(82, 2175, 23);
          }
          /// <summary>
          /// Reads bytes 2198–2211 (14 bytes).
          /// </summary>
          static public System.String Text83() {
               return App.Localization.StringTable.Cache[83] ?? App.Localization.StringTable.DecodeString(83, 2198, 14);
          }
          /// <summary>
          /// Reads bytes 2212–2232 (21 bytes).
          /// </summary>
          static public System.String Text84() {
               return App.Localization.StringTable.Cache[84] ?? App.Localization.StringTable.DecodeString(84, 2212, 21);
          }
          /// <summary>
          /// Reads bytes 2233–2245 (13 bytes).
          /// </summary>
          static public System.String Text85() {
               return App.Localization.StringTable.Cache[85] ?? App.Localization.StringTable.DecodeString(85, 2233, 13);
          }
          /// <summary>
          /// Reads bytes 2246–2280 (35 bytes).
          /// </summary>
          static public System.String Text86() {
               return App.Localization.StringTable.Cache[86] ?? App.Localization.StringTable.DecodeString(86, 2246, 35);
          }
          /// <summary>
          /// Reads bytes 2281–2291 (11 bytes).
          /// </summary>
          static public System.String Text87() {
               return App.Localization.StringTable.Cache[87] ?? App.Localization.StringTable.DecodeString(87, 2281, 11);
          }
          /// <summary>
          /// Reads bytes 2292–2308 (17 bytes).
          /// </summary>
          static public System.String Text88() {
               return App.Localization.StringTable.Cache[88] ?? App.Localization.StringTable.DecodeString(88, 2292, 17);
          }
          /// <summary>
          /// Reads bytes 2309–2345 (37 bytes).
          /// </summary>
          static public System.String Text89() {
               return App.Localization.StringTable.Cache[89] ?? App.Localization.StringTable.DecodeString(89, 2309, 37);
          }
          /// <summary>
          /// Reads bytes 2346–2355 (10 bytes).
          /// </summary>
          static public System.String Text90() {
               return App.Localization.StringTable.Cache[90] ?? App.Localization.StringTable.DecodeString(90, 2346, 10);
          }
          /// <summary>
          /// Reads bytes 2356–2372 (17 bytes).
          /// </summary>
          static public System.String Text91() {
               return App.Localization.StringTable.Cache[91] ?? App.Localization.StringTable.DecodeString(91, 2356, 17);
          }
          /// <summary>
          /// Reads bytes 2373–2407 (35 bytes).
          /// </summary>
          static public System.String Text92() {
               return App.Localization.StringTable.Cache[92] ?? App.Localization.StringTable.DecodeString(92, 2373, 35);
          }
          /// <summary>
          /// Reads bytes 2408–2445 (38 bytes).
          /// </summary>
          static public System.String Text93() {
               return App.Localization.StringTable.Cache[93] ?? App.Localization.StringTable.DecodeString(93, 2408, 38);
          }
          /// <summary>
          /// Reads bytes 2446–2452 (7 bytes).
          /// </summary>
          static public System.String Text94() {
               return App.Localization.StringTable.Cache[94] ?? App.Localization.StringTable.DecodeString(94, 2446, 7);
          }
          /// <summary>
          /// Reads bytes 2453–2521 (69 bytes).
          /// </summary>
          static public System.String Text95() {
               return App.Localization.StringTable.Cache[95] ?? App.Localization.StringTable.DecodeString(95, 2453, 69);
          }
          /// <summary>
          /// Reads bytes 2522–2554 (33 bytes).
          /// </summary>
          static public System.String Text96() {
               return App.Localization.StringTable.Cache[96] ?? App.Localization.StringTable.DecodeString(96, 2522, 33);
          }
          /// <summary>
          /// Reads bytes 2555–2586 (32 bytes).
          /// </summary>
          static public System.String Text97() {
               return App.Localization.StringTable.Cache[97] ?? App.Localization.StringTable.DecodeString(97, 2555, 32);
          }
          /// <summary>
          /// Reads bytes 2587–2626 (40 bytes).
          /// </summary>
          static public System.String Text98() {
               return App.Localization.StringTable.Cache[98] ?? App.Localization.StringTable.DecodeString(98, 2587, 40);
          }
          /// <summary>
          /// Reads bytes 2627–2668 (42 bytes).
          /// </summary>
          static public System.String Text99() {
               return App.Localization.StringTable.Cache[99] ?? App.Localization.StringTable.DecodeString(99, 2627, 42);
          }
          /// <summary>
          /// Reads bytes 2669–2710 (42 bytes), the same length as Text99 but a different range.
          /// </summary>
          static public System.String Text100() {
               return App.Localization.StringTable.Cache[100] ?? App.Localization.StringTable.DecodeString(100, 2669, 42);
          }
          /// <summary>
          /// Reads bytes 2711–2758 (48 bytes).
          /// </summary>
          static public System.String Text101() {
               return App.Localization.StringTable.Cache[101] ?? App.Localization.StringTable.DecodeString(101, 2711, 48);
          }
          /// <summary>
          /// Reads bytes 2759–2793 (35 bytes).
          /// </summary>
          static public System.String Text102() {
               return App.Localization.StringTable.Cache[102] ?? App.Localization.StringTable.DecodeString(102, 2759, 35);
          }
          /// <summary>
          /// Reads bytes 2794–2841 (48 bytes).
          /// </summary>
          static public System.String Text103() {
               return App.Localization.StringTable.Cache[103] ?? App.Localization.StringTable.DecodeString(103, 2794, 48);
          }
          /// <summary>
          /// Reads bytes 2842–2890 (49 bytes).
          /// </summary>
          static public System.String Text104() {
               return App.Localization.StringTable.Cache[104] ?? App.Localization.StringTable.DecodeString(104, 2842, 49);
          }
          /// <summary>
          /// Reads the single byte 2891.
          /// </summary>
          static public System.String Text105() {
               return App.Localization.StringTable.Cache[105] ?? App.Localization.StringTable.DecodeString(105, 2891, 1);
          }
          /// <summary>
          /// Reads bytes 2892–2938 (47 bytes).
          /// </summary>
          static public System.String Text106() {
               return App.Localization.StringTable.Cache[106] ?? App.Localization.StringTable.DecodeString(106, 2892, 47);
          }
          /// <summary>
          /// Reads bytes 2939–2941 (3 bytes).
          /// </summary>
          static public System.String Text107() {
               return App.Localization.StringTable.Cache[107] ?? App.Localization.StringTable.DecodeString(107, 2939, 3);
          }
          /// <summary>
          /// Reads bytes 2942–2969 (28 bytes).
          /// </summary>
          static public System.String Text108() {
               return App.Localization.StringTable.Cache[108] ?? App.Localization.StringTable.DecodeString(108, 2942, 28);
          }
          /// <summary>
          /// Reads bytes 2970–2974 (5 bytes).
          /// </summary>
          static public System.String Text109() {
               return App.Localization.StringTable.Cache[109] ?? App.Localization.StringTable.DecodeString(109, 2970, 5);
          }
          /// <summary>
          /// Reads the single byte 2975.
          /// </summary>
          static public System.String Text110() {
               return App.Localization.StringTable.Cache[110] ?? App.Localization.StringTable.DecodeString(110, 2975, 1);
          }
          /// <summary>
          /// Reads bytes 2976–2979 (4 bytes).
          /// </summary>
          static public System.String Text111() {
               return App.Localization.StringTable.Cache[111] ?? App.Localization.StringTable.DecodeString(111, 2976, 4);
          }
          /// <summary>
          /// Reads bytes 2980–3017 (38 bytes).
          /// </summary>
          static public System.String Text112() {
               return App.Localization.StringTable.Cache[112] ?? App.Localization.StringTable.DecodeString(112, 2980, 38);
          }
          /// <summary>
          /// Reads bytes 3018–3035 (18 bytes).
          /// </summary>
          static public System.String Text113() {
               return App.Localization.StringTable.Cache[113] ?? App.Localization.StringTable.DecodeString(113, 3018, 18);
          }
          /// <summary>
          /// Reads bytes 3036–3515 (480 bytes), the longest slice in the table, so its first call
          /// does the most decoding work.
          /// </summary>
          static public System.String Text114() {
               return App.Localization.StringTable.Cache[114] ?? App.Localization.StringTable.DecodeString(114, 3036, 480);
          }
          /// <summary>
          /// Reads bytes 3516–3519 (4 bytes), directly after the 480-byte slice of Text114.
          /// </summary>
          static public System.String Text115() {
               return App.Localization.StringTable.Cache[115] ?? App.Localization.StringTable.DecodeString(115, 3516, 4);
          }
          /// <summary>
          /// Reads bytes 3520–3523 (4 bytes).
          /// </summary>
          static public System.String Text116() {
               return App.Localization.StringTable.Cache[116] ?? App.Localization.StringTable.DecodeString(116, 3520, 4);
          }
          /// <summary>
          /// Reads bytes 3524–3561 (38 bytes).
          /// </summary>
          static public System.String Text117() {
               return App.Localization.StringTable.Cache[117] ?? App.Localization.StringTable.DecodeString(117, 3524, 38);
          }
          /// <summary>
          /// Reads bytes 3562–3575 (14 bytes).
          /// </summary>
          static public System.String Text118() {
               return App.Localization.StringTable.Cache[118] ?? App.Localization.StringTable.DecodeString(118, 3562, 14);
          }
          /// <summary>
          /// Reads bytes 3576–3594 (19 bytes).
          /// </summary>
          static public System.String Text119() {
               return App.Localization.StringTable.Cache[119] ?? App.Localization.StringTable.DecodeString(119, 3576, 19);
          }
          /// <summary>
          /// Reads the single byte 3595.
          /// </summary>
          static public System.String Text120() {
               return App.Localization.StringTable.Cache[120] ?? App.Localization.StringTable.DecodeString(120, 3595, 1);
          }
          /// <summary>
          /// Reads bytes 3596–3611 (16 bytes).
          /// </summary>
          static public System.String Text121() {
               return App.Localization.StringTable.Cache[121] ?? App.Localization.StringTable.DecodeString(121, 3596, 16);
          }
          /// <summary>
          /// Reads bytes 3612–3620 (9 bytes).
          /// </summary>
          static public System.String Text122() {
               return App.Localization.StringTable.Cache[122] ?? App.Localization.StringTable.DecodeString(122, 3612, 9);
          }
          /// <summary>
          /// Reads bytes 3621–3626 (6 bytes).
          /// </summary>
          static public System.String Text123() {
               return App.Localization.StringTable.Cache[123] ?? App.Localization.StringTable.DecodeString(123, 3621, 6);
          }
          /// <summary>
          /// Reads bytes 3627–3651 (25 bytes).
          /// </summary>
          static public System.String Text124() {
               return App.Localization.StringTable.Cache[124] ?? App.Localization.StringTable.DecodeString(124, 3627, 25);
          }
          /// <summary>
          /// Reads bytes 3652–3654 (3 bytes).
          /// </summary>
          static public System.String Text125() {
               return App.Localization.StringTable.Cache[125] ?? App.Localization.StringTable.DecodeString(125, 3652, 3);
          }
          /// <summary>
          /// Reads bytes 3655–3682 (28 bytes).
          /// </summary>
          static public System.String Text126() {
               return App.Localization.StringTable.Cache[126] ?? App.Localization.StringTable.DecodeString(126, 3655, 28);
          }
          /// <summary>
          /// Reads bytes 3683–3685 (3 bytes).
          /// </summary>
          static public System.String Text127() {
               return App.Localization.StringTable.Cache[127] ?? App.Localization.StringTable.DecodeString(127, 3683, 3);
          }
          /// <summary>
          /// Reads bytes 3686–3758 (73 bytes).
          /// </summary>
          static public System.String Text128() {
               return App.Localization.StringTable.Cache[128] ?? App.Localization.StringTable.DecodeString(128, 3686, 73);
          }
          /// <summary>
          /// Reads bytes 3759–3805 (47 bytes).
          /// </summary>
          static public System.String Text129() {
               return App.Localization.StringTable.Cache[129] ?? App.Localization.StringTable.DecodeString(129, 3759, 47);
          }
          /// <summary>
          /// Reads bytes 3806–3808 (3 bytes).
          /// </summary>
          static public System.String Text130() {
               return App.Localization.StringTable.Cache[130] ?? App.Localization.StringTable.DecodeString(130, 3806, 3);
          }
          /// <summary>
          /// Reads bytes 3809–3827 (19 bytes).
          /// </summary>
          static public System.String Text131() {
               return App.Localization.StringTable.Cache[131] ?? App.Localization.StringTable.DecodeString(131, 3809, 19);
          }
          /// <summary>
          /// Reads bytes 3828–3850 (23 bytes).
          /// </summary>
          static public System.String Text132() {
               return App.Localization.StringTable.Cache[132] ?? App.Localization.StringTable.DecodeString(132, 3828, 23);
          }
          /// <summary>
          /// Reads bytes 3851–3872 (22 bytes).
          /// </summary>
          static public System.String Text133() {
               return App.Localization.StringTable.Cache[133] ?? App.Localization.StringTable.DecodeString(133, 3851, 22);
          }
          /// <summary>
          /// Reads bytes 3873–3884 (12 bytes).
          /// </summary>
          static public System.String Text134() {
               return App.Localization.StringTable.Cache[134] ?? App.Localization.StringTable.DecodeString(134, 3873, 12);
          }
          /// <summary>
          /// Reads bytes 3885–3891 (7 bytes).
          /// </summary>
          static public System.String Text135() {
               return App.Localization.StringTable.Cache[135] ?? App.Localization.StringTable.DecodeString(135, 3885, 7);
          }
          /// <summary>
          /// Reads bytes 3892–3899 (8 bytes).
          /// </summary>
          static public System.String Text136() {
               return App.Localization.StringTable.Cache[136] ?? App.Localization.StringTable.DecodeString(136, 3892, 8);
          }
          /// <summary>
          /// Reads bytes 3900–3907 (8 bytes).
          /// </summary>
          static public System.String Text137() {
               return App.Localization.StringTable.Cache[137] ?? App.Localization.StringTable.DecodeString(137, 3900, 8);
          }
          /// <summary>
          /// Reads bytes 3908–3997 (90 bytes).
          /// </summary>
          static public System.String Text138() {
               return App.Localization.StringTable.Cache[138] ?? App.Localization.StringTable.DecodeString(138, 3908, 90);
          }
          /// <summary>
          /// Reads bytes 3998–4091 (94 bytes).
          /// </summary>
          static public System.String Text139() {
               return App.Localization.StringTable.Cache[139] ?? App.Localization.StringTable.DecodeString(139, 3998, 94);
          }
          /// <summary>
          /// Reads bytes 4092–4121 (30 bytes).
          /// </summary>
          static public System.String Text140() {
               return App.Localization.StringTable.Cache[140] ?? App.Localization.StringTable.DecodeString(140, 4092, 30);
          }
          /// <summary>
          /// Reads bytes 4122–4196 (75 bytes).
          /// </summary>
          static public System.String Text141() {
               return App.Localization.StringTable.Cache[141] ?? App.Localization.StringTable.DecodeString(141, 4122, 75);
          }
          /// <summary>
          /// Reads bytes 4197–4219 (23 bytes).
          /// </summary>
          static public System.String Text142() {
               return App.Localization.StringTable.Cache[142] ?? App.Localization.StringTable.DecodeString(142, 4197, 23);
          }
          /// <summary>
          /// Reads bytes 4220–4242 (23 bytes).
          /// </summary>
          static public System.String Text143() {
               return App.Localization.StringTable.Cache[143] ?? App.Localization.StringTable.DecodeString(143, 4220, 23);
          }
          /// <summary>
          /// Reads bytes 4243–4336 (94 bytes).
          /// </summary>
          static public System.String Text144() {
               return App.Localization.StringTable.Cache[144] ?? App.Localization.StringTable.DecodeString(144, 4243, 94);
          }
          /// <summary>
          /// Reads bytes 4337–4338 (2 bytes).
          /// </summary>
          static public System.String Text145() {
               return App.Localization.StringTable.Cache[145] ?? App.Localization.StringTable.DecodeString(145, 4337, 2);
          }
          /// <summary>
          /// Reads bytes 4339–4430 (92 bytes).
          /// </summary>
          static public System.String Text146() {
               return App.Localization.StringTable.Cache[146] ?? App.Localization.StringTable.DecodeString(146, 4339, 92);
          }
          /// <summary>
          /// Reads bytes 4431–4434 (4 bytes).
          /// </summary>
          static public System.String Text147() {
               return App.Localization.StringTable.Cache[147] ?? App.Localization.StringTable.DecodeString(147, 4431, 4);
          }
          /// <summary>
          /// Reads bytes 4435–4486 (52 bytes).
          /// </summary>
          static public System.String Text148() {
               return App.Localization.StringTable.Cache[148] ?? App.Localization.StringTable.DecodeString(148, 4435, 52);
          }
          /// <summary>
          /// Reads bytes 4487–4575 (89 bytes).
          /// </summary>
          static public System.String Text149() {
               return App.Localization.StringTable.Cache[149] ?? App.Localization.StringTable.DecodeString(149, 4487, 89);
          }
          /// <summary>
          /// Reads bytes 4576–4617 (42 bytes).
          /// </summary>
          static public System.String Text150() {
               return App.Localization.StringTable.Cache[150] ?? App.Localization.StringTable.DecodeString(150, 4576, 42);
          }
          /// <summary>
          /// Reads bytes 4618–4659 (42 bytes).
          /// </summary>
          static public System.String Text151() {
               return App.Localization.StringTable.Cache[151] ?? App.Localization.StringTable.DecodeString(151, 4618, 42);
          }
          /// <summary>
          /// Reads bytes 4660–4700 (41 bytes).
          /// </summary>
          static public System.String Text152() {
               return App.Localization.StringTable.Cache[152] ?? App.Localization.StringTable.DecodeString(152, 4660, 41);
          }
          /// <summary>
          /// Reads bytes 4701–4710 (10 bytes).
          /// </summary>
          static public System.String Text153() {
               return App.Localization.StringTable.Cache[153] ?? App.Localization.StringTable.DecodeString(153, 4701, 10);
          }
          /// <summary>
          /// Reads bytes 4711–4746 (36 bytes).
          /// </summary>
          static public System.String Text154() {
               return App.Localization.StringTable.Cache[154] ?? App.Localization.StringTable.DecodeString(154, 4711, 36);
          }
          /// <summary>
          /// Reads bytes 4747–4776 (30 bytes).
          /// </summary>
          static public System.String Text155() {
               return App.Localization.StringTable.Cache[155] ?? App.Localization.StringTable.DecodeString(155, 4747, 30);
          }
          /// <summary>
          /// Reads bytes 4777–4790 (14 bytes).
          /// </summary>
          static public System.String Text156() {
               return App.Localization.StringTable.Cache[156] ?? App.Localization.StringTable.DecodeString(156, 4777, 14);
          }
          /// <summary>
          /// Reads bytes 4791–4806 (16 bytes).
          /// </summary>
          static public System.String Text157() {
               return App.Localization.StringTable.Cache[157] ?? App.Localization.StringTable.DecodeString(157, 4791, 16);
          }
          /// <summary>
          /// Reads bytes 4807–4812 (6 bytes).
          /// </summary>
          static public System.String Text158() {
               return App.Localization.StringTable.Cache[158] ?? App.Localization.StringTable.DecodeString(158, 4807, 6);
          }
          /// <summary>
          /// Reads bytes 4813–4826 (14 bytes).
          /// </summary>
          static public System.String Text159() {
               return App.Localization.StringTable.Cache[159] ?? App.Localization.StringTable.DecodeString(159, 4813, 14);
          }
          /// <summary>
          /// Reads bytes 4827–4830 (4 bytes).
          /// </summary>
          static public System.String Text160() {
               return App.Localization.StringTable.Cache[160] ?? App.Localization.StringTable.DecodeString(160, 4827, 4);
          }
          /// <summary>
          /// Reads bytes 4831–4834 (4 bytes).
          /// </summary>
          static public System.String Text161() {
               return App.Localization.StringTable.Cache[161] ?? App.Localization.StringTable.DecodeString(161, 4831, 4);
          }
          /// <summary>
          /// Reads bytes 4835–4840 (6 bytes).
          /// </summary>
          static public System.String Text162() {
               return App.Localization.StringTable.Cache[162] ?? App.Localization.StringTable.DecodeString(162, 4835, 6);
          }
          /// <summary>
          /// Reads bytes 4841–4878 (38 bytes).
          /// </summary>
          static public System.String Text163() {
               return App.Localization.StringTable.Cache[163] ?? App.Localization.StringTable.DecodeString(163, 4841, 38);
          }
          /// <summary>
          /// Reads bytes 4879–4884 (6 bytes).
          /// </summary>
          static public System.String Text164() {
               return App.Localization.StringTable.Cache[164] ?? App.Localization.StringTable.DecodeString(164, 4879, 6);
          }
          /// <summary>
          /// Reads bytes 4885–4931 (47 bytes).
          /// </summary>
          static public System.String Text165() {
               return App.Localization.StringTable.Cache[165] ?? App.Localization.StringTable.DecodeString(165, 4885, 47);
          }
          /// <summary>
          /// Reads bytes 4932–4948 (17 bytes).
          /// </summary>
          static public System.String Text166() {
               return App.Localization.StringTable.Cache[166] ?? App.Localization.StringTable.DecodeString(166, 4932, 17);
          }
          /// <summary>
          /// Reads bytes 4949–4992 (44 bytes).
          /// </summary>
          static public System.String Text167() {
               return App.Localization.StringTable.Cache[167] ?? App.Localization.StringTable.DecodeString(167, 4949, 44);
          }
          /// <summary>
          /// Reads bytes 4993–5021 (29 bytes).
          /// </summary>
          static public System.String Text168() {
               return App.Localization.StringTable.Cache[168] ?? App.Localization.StringTable.DecodeString(168, 4993, 29);
          }
          /// <summary>
          /// Reads bytes 5022–5048 (27 bytes).
          /// </summary>
          static public System.String Text169() {
               return App.Localization.StringTable.Cache[169] ?? App.Localization.StringTable.DecodeString(169, 5022, 27);
          }
          /// <summary>
          /// Reads bytes 5049–5056 (8 bytes).
          /// </summary>
          static public System.String Text170() {
               return App.Localization.StringTable.Cache[170] ?? App.Localization.StringTable.DecodeString(170, 5049, 8);
          }
          /// <summary>
          /// Reads bytes 5057–5081 (25 bytes).
          /// </summary>
          static public System.String Text171() {
               return App.Localization.StringTable.Cache[171] ?? App.Localization.StringTable.DecodeString(171, 5057, 25);
          }
          /// <summary>
          /// Reads bytes 5082–5111 (30 bytes).
          /// </summary>
          static public System.String Text172() {
               return App.Localization.StringTable.Cache[172] ?? App.Localization.StringTable.DecodeString(172, 5082, 30);
          }
          /// <summary>
          /// Reads bytes 5112–5139 (28 bytes).
          /// </summary>
          static public System.String Text173() {
               return App.Localization.StringTable.Cache[173] ?? App.Localization.StringTable.DecodeString(173, 5112, 28);
          }
          /// <summary>
          /// Reads bytes 5140–5178 (39 bytes).
          /// </summary>
          static public System.String Text174() {
               return App.Localization.StringTable.Cache[174] ?? App.Localization.StringTable.DecodeString(174, 5140, 39);
          }
          /// <summary>
          /// Reads bytes 5179–5214 (36 bytes).
          /// </summary>
          static public System.String Text175() {
               return App.Localization.StringTable.Cache[175] ?? App.Localization.StringTable.DecodeString(175, 5179, 36);
          }
          /// <summary>
          /// Reads bytes 5215–5244 (30 bytes).
          /// </summary>
          static public System.String Text176() {
               return App.Localization.StringTable.Cache[176] ?? App.Localization.StringTable.DecodeString(176, 5215, 30);
          }
          /// <summary>
          /// Reads bytes 5245–5276 (32 bytes).
          /// </summary>
          static public System.String Text177() {
               return App.Localization.StringTable.Cache[177] ?? App.Localization.StringTable.DecodeString(177, 5245, 32);
          }
          /// <summary>
          /// Reads bytes 5277–5307 (31 bytes).
          /// </summary>
          static public System.String Text178() {
               return App.Localization.StringTable.Cache[178] ?? App.Localization.StringTable.DecodeString(178, 5277, 31);
          }
          /// <summary>
          /// Reads bytes 5308–5353 (46 bytes).
          /// </summary>
          static public System.String Text179() {
               return App.Localization.StringTable.Cache[179] ?? App.Localization.StringTable.DecodeString(179, 5308, 46);
          }
          /// <summary>
          /// Reads bytes 5354–5377 (24 bytes).
          /// </summary>
          static public System.String Text180() {
               return App.Localization.StringTable.Cache[180] ?? App.Localization.StringTable.DecodeString(180, 5354, 24);
          }
          /// <summary>
          /// Reads bytes 5378–5421 (44 bytes).
          /// </summary>
          static public System.String Text181() {
               return App.Localization.StringTable.Cache[181] ?? App.Localization.StringTable.DecodeString(181, 5378, 44);
          }
          /// <summary>
          /// Reads bytes 5422–5459 (38 bytes).
          /// </summary>
          static public System.String Text182() {
               return App.Localization.StringTable.Cache[182] ?? App.Localization.StringTable.DecodeString(182, 5422, 38);
          }
          /// <summary>
          /// Reads bytes 5460–5512 (53 bytes).
          /// </summary>
          static public System.String Text183() {
               return App.Localization.StringTable.Cache[183] ?? App.Localization.StringTable.DecodeString(183, 5460, 53);
          }
          /// <summary>
          /// Reads bytes 5513–5544 (32 bytes).
          /// </summary>
          static public System.String Text184() {
               return App.Localization.StringTable.Cache[184] ?? App.Localization.StringTable.DecodeString(184, 5513, 32);
          }
          /// <summary>
          /// Reads bytes 5545–5595 (51 bytes).
          /// </summary>
          static public System.String Text185() {
               return App.Localization.StringTable.Cache[185] ?? App.Localization.StringTable.DecodeString(185, 5545, 51);
          }
          /// <summary>
          /// Reads bytes 5596–5627 (32 bytes).
          /// </summary>
          static public System.String Text186() {
               return App.Localization.StringTable.Cache[186] ?? App.Localization.StringTable.DecodeString(186, 5596, 32);
          }
          /// <summary>
          /// Reads bytes 5628–5629 (2 bytes).
          /// </summary>
          static public System.String Text187() {
               return App.Localization.StringTable.Cache[187] ?? App.Localization.StringTable.DecodeString(187, 5628, 2);
          }
          /// <summary>
          /// Reads bytes 5630–5631 (2 bytes).
          /// </summary>
          static public System.String Text188() {
               return App.Localization.StringTable.Cache[188] ?? App.Localization.StringTable.DecodeString(188, 5630, 2);
          }
          /// <summary>
          /// Reads bytes 5632–5662 (31 bytes).
          /// </summary>
          static public System.String Text189() {
               return App.Localization.StringTable.Cache[189] ?? App.Localization.StringTable.DecodeString(189, 5632, 31);
          }
          /// <summary>
          /// Reads bytes 5663–5666 (4 bytes).
          /// </summary>
          static public System.String Text190() {
               return App.Localization.StringTable.Cache[190] ?? App.Localization.StringTable.DecodeString(190, 5663, 4);
          }
          /// <summary>
          /// Reads bytes 5667–5672 (6 bytes).
          /// </summary>
          static public System.String Text191() {
               return App.Localization.StringTable.Cache[191] ?? App.Localization.StringTable.DecodeString(191, 5667, 6);
          }
          /// <summary>
          /// Reads bytes 5673–5678 (6 bytes).
          /// </summary>
          static public System.String Text192() {
               return App.Localization.StringTable.Cache[192] ?? App.Localization.StringTable.DecodeString(192, 5673, 6);
          }
          /// <summary>
          /// Reads bytes 5679–5682 (4 bytes).
          /// </summary>
          static public System.String Text193() {
               return App.Localization.StringTable.Cache[193] ?? App.Localization.StringTable.DecodeString(193, 5679, 4);
          }
          /// <summary>
          /// Reads bytes 5683–5684 (2 bytes).
          /// </summary>
          static public System.String Text194() {
               return App.Localization.StringTable.Cache[194] ?? App.Localization.StringTable.DecodeString(194, 5683, 2);
          }
          /// <summary>
          /// Reads bytes 5685–5688 (4 bytes).
          /// </summary>
          static public System.String Text195() {
               return App.Localization.StringTable.Cache[195] ?? App.Localization.StringTable.DecodeString(195, 5685, 4);
          }
          /// <summary>
          /// Reads bytes 5689–5692 (4 bytes).
          /// </summary>
          static public System.String Text196() {
               return App.Localization.StringTable.Cache[196] ?? App.Localization.StringTable.DecodeString(196, 5689, 4);
          }
          /// <summary>
          /// Reads bytes 5693–5696 (4 bytes).
          /// </summary>
          static public System.String Text197() {
               return App.Localization.StringTable.Cache[197] ?? App.Localization.StringTable.DecodeString(197, 5693, 4);
          }
          /// <summary>
          /// Reads bytes 5697–5700 (4 bytes).
          /// </summary>
          static public System.String Text198() {
               return App.Localization.StringTable.Cache[198] ?? App.Localization.StringTable.DecodeString(198, 5697, 4);
          }
          /// <summary>
          /// Reads bytes 5701–5702 (2 bytes).
          /// </summary>
          static public System.String Text199() {
               return App.Localization.StringTable.Cache[199] ?? App.Localization.StringTable.DecodeString(199, 5701, 2);
          }
          /// <summary>
          /// Reads bytes 5703–5706 (4 bytes).
          /// </summary>
          static public System.String Text200() {
               return App.Localization.StringTable.Cache[200] ?? App.Localization.StringTable.DecodeString(200, 5703, 4);
          }
          /// <summary>
          /// Reads bytes 5707–5720 (14 bytes).
          /// </summary>
          static public System.String Text201() {
               return App.Localization.StringTable.Cache[201] ?? App.Localization.StringTable.DecodeString(201, 5707, 14);
          }
          /// <summary>
          /// Reads bytes 5721–5724 (4 bytes).
          /// </summary>
          static public System.String Text202() {
               return App.Localization.StringTable.Cache[202] ?? App.Localization.StringTable.DecodeString(202, 5721, 4);
          }
          /// <summary>
          /// Reads bytes 5725–5728 (4 bytes).
          /// </summary>
          static public System.String Text203() {
               return App.Localization.StringTable.Cache[203] ?? App.Localization.StringTable.DecodeString(203, 5725, 4);
          }
          /// <summary>
          /// Reads bytes 5729–5736 (8 bytes).
          /// </summary>
          static public System.String Text204() {
               return App.Localization.StringTable.Cache[204] ?? App.Localization.StringTable.DecodeString(204, 5729, 8);
          }
          /// <summary>
          /// Reads bytes 5737–5740 (4 bytes).
          /// </summary>
          static public System.String Text205() {
               return App.Localization.StringTable.Cache[205] ?? App.Localization.StringTable.DecodeString(205, 5737, 4);
          }
          /// <summary>
          /// Reads bytes 5741–5758 (18 bytes).
          /// </summary>
          static public System.String Text206() {
               return App.Localization.StringTable.Cache[206] ?? App.Localization.StringTable.DecodeString(206, 5741, 18);
          }
          /// <summary>
          /// Reads bytes 5759–5760 (2 bytes).
          /// </summary>
          static public System.String Text207() {
               return App.Localization.StringTable.Cache[207] ?? App.Localization.StringTable.DecodeString(207, 5759, 2);
          }
          /// <summary>
          /// Reads bytes 5761–5764 (4 bytes).
          /// </summary>
          static public System.String Text208() {
               return App.Localization.StringTable.Cache[208] ?? App.Localization.StringTable.DecodeString(208, 5761, 4);
          }
          /// <summary>
          /// Reads bytes 5765–5766 (2 bytes).
          /// </summary>
          static public System.String Text209() {
               return App.Localization.StringTable.Cache[209] ?? App.Localization.StringTable.DecodeString(209, 5765, 2);
          }
          /// <summary>
          /// Reads bytes 5767–5799 (33 bytes).
          /// </summary>
          static public System.String Text210() {
               return App.Localization.StringTable.Cache[210] ?? App.Localization.StringTable.DecodeString(210, 5767, 33);
          }
          /// <summary>
          /// Reads bytes 5800–5841 (42 bytes).
          /// </summary>
          static public System.String Text211() {
               return App.Localization.StringTable.Cache[211] ?? App.Localization.StringTable.DecodeString(211, 5800, 42);
          }
          /// <summary>
          /// Reads bytes 5842–5878 (37 bytes).
          /// </summary>
          static public System.String Text212() {
               return App.Localization.StringTable.Cache[212] ?? App.Localization.StringTable.DecodeString(212, 5842, 37);
          }
          /// <summary>
          /// Reads bytes 5879–5880 (2 bytes).
          /// </summary>
          static public System.String Text213() {
               return App.Localization.StringTable.Cache[213] ?? App.Localization.StringTable.DecodeString(213, 5879, 2);
          }
          /// <summary>
          /// Reads bytes 5881–5941 (61 bytes).
          /// </summary>
          static public System.String Text214() {
               return App.Localization.StringTable.Cache[214] ?? App.Localization.StringTable.DecodeString(214, 5881, 61);
          }
          /// <summary>
          /// Reads bytes 5942–5984 (43 bytes).
          /// </summary>
          static public System.String Text215() {
               return App.Localization.StringTable.Cache[215] ?? App.Localization.StringTable.DecodeString(215, 5942, 43);
          }
          /// <summary>
          /// Reads bytes 5985–6031 (47 bytes).
          /// </summary>
          static public System.String Text216() {
               return App.Localization.StringTable.Cache[216] ?? App.Localization.StringTable.DecodeString(216, 5985, 47);
          }
          /// <summary>
          /// Reads bytes 6032–6035 (4 bytes).
          /// </summary>
          static public System.String Text217() {
               return App.Localization.StringTable.Cache[217] ?? App.Localization.StringTable.DecodeString(217, 6032, 4);
          }
          /// <summary>
          /// Reads bytes 6036–6101 (66 bytes).
          /// </summary>
          static public System.String Text218() {
               return App.Localization.StringTable.Cache[218] ?? App.Localization.StringTable.DecodeString(218, 6036, 66);
          }
          /// <summary>
          /// Reads bytes 6102–6113 (12 bytes).
          /// </summary>
          static public System.String Text219() {
               return App.Localization.StringTable.Cache[219] ?? App.Localization.StringTable.DecodeString(219, 6102, 12);
          }
          /// <summary>
          /// Reads bytes 6114–6198 (85 bytes).
          /// </summary>
          static public System.String Text220() {
               return App.Localization.StringTable.Cache[220] ?? App.Localization.StringTable.DecodeString(220, 6114, 85);
          }
          /// <summary>
          /// Reads bytes 6199–6205 (7 bytes).
          /// </summary>
          static public System.String Text221() {
               return App.Localization.StringTable.Cache[221] ?? App.Localization.StringTable.DecodeString(221, 6199, 7);
          }
          /// <summary>
          /// Reads bytes 6206–6215 (10 bytes).
          /// </summary>
          static public System.String Text222() {
               return App.Localization.StringTable.Cache[222] ?? App.Localization.StringTable.DecodeString(222, 6206, 10);
          }
          /// <summary>
          /// Reads bytes 6216–6231 (16 bytes).
          /// </summary>
          static public System.String Text223() {
               return App.Localization.StringTable.Cache[223] ?? App.Localization.StringTable.DecodeString(223, 6216, 16);
          }
          /// <summary>
          /// Reads bytes 6232–6243 (12 bytes).
          /// </summary>
          static public System.String Text224() {
               return App.Localization.StringTable.Cache[224] ?? App.Localization.StringTable.DecodeString(224, 6232, 12);
          }
          /// <summary>
          /// Reads bytes 6244–6253 (10 bytes).
          /// </summary>
          static public System.String Text225() {
               return App.Localization.StringTable.Cache[225] ?? App.Localization.StringTable.DecodeString(225, 6244, 10);
          }
          /// <summary>
          /// Reads bytes 6254–6265 (12 bytes).
          /// </summary>
          static public System.String Text226() {
               return App.Localization.StringTable.Cache[226] ?? App.Localization.StringTable.DecodeString(226, 6254, 12);
          }
          /// <summary>
          /// Reads bytes 6266–6277 (12 bytes).
          /// </summary>
          static public System.String Text227() {
               return App.Localization.StringTable.Cache[227] ?? App.Localization.StringTable.DecodeString(227, 6266, 12);
          }
          /// <summary>
          /// Reads bytes 6278–6291 (14 bytes).
          /// </summary>
          static public System.String Text228() {
               return App.Localization.StringTable.Cache[228] ?? App.Localization.StringTable.DecodeString(228, 6278, 14);
          }
          /// <summary>
          /// Reads bytes 6292–6318 (27 bytes).
          /// </summary>
          static public System.String Text229() {
               return App.Localization.StringTable.Cache[229] ?? App.Localization.StringTable.DecodeString(229, 6292, 27);
          }
          /// <summary>
          /// Reads bytes 6319–6353 (35 bytes).
          /// </summary>
          static public System.String Text230() {
               return App.Localization.StringTable.Cache[230] ?? App.Localization.StringTable.DecodeString(230, 6319, 35);
          }
          /// <summary>
          /// Reads bytes 6354–6363 (10 bytes).
          /// </summary>
          static public System.String Text231() {
               return App.Localization.StringTable.Cache[231] ?? App.Localization.StringTable.DecodeString(231, 6354, 10);
          }
          /// <summary>
          /// Reads bytes 6364–6391 (28 bytes).
          /// </summary>
          static public System.String Text232() {
               return App.Localization.StringTable.Cache[232] ?? App.Localization.StringTable.DecodeString(232, 6364, 28);
          }
          /// <summary>
          /// Reads bytes 6392–6402 (11 bytes).
          /// </summary>
          static public System.String Text233() {
               return App.Localization.StringTable.Cache[233] ?? App.Localization.StringTable.DecodeString(233, 6392, 11);
          }
          /// <summary>
          /// Reads bytes 6403–6441 (39 bytes).
          /// </summary>
          static public System.String Text234() {
               return App.Localization.StringTable.Cache[234] ?? App.Localization.StringTable.DecodeString(234, 6403, 39);
          }
          /// <summary>
          /// Reads bytes 6442–6506 (65 bytes).
          /// </summary>
          static public System.String Text235() {
               return App.Localization.StringTable.Cache[235] ?? App.Localization.StringTable.DecodeString(235, 6442, 65);
          }
          /// <summary>
          /// Reads bytes 6507–6579 (73 bytes).
          /// </summary>
          static public System.String Text236() {
               return App.Localization.StringTable.Cache[236] ?? App.Localization.StringTable.DecodeString(236, 6507, 73);
          }
          /// <summary>
          /// Reads bytes 6580–6610 (31 bytes).
          /// </summary>
          static public System.String Text237() {
               return App.Localization.StringTable.Cache[237] ?? App.Localization.StringTable.DecodeString(237, 6580, 31);
          }
          /// <summary>
          /// Reads bytes 6611–6612 (2 bytes).
          /// </summary>
          static public System.String Text238() {
               return App.Localization.StringTable.Cache[238] ?? App.Localization.StringTable.DecodeString(238, 6611, 2);
          }
          /// <summary>
          /// Reads bytes 6613–6687 (75 bytes).
          /// </summary>
          static public System.String Text239() {
               return App.Localization.StringTable.Cache[239] ?? App.Localization.StringTable.DecodeString(239, 6613, 75);
          }
          /// <summary>
          /// Reads bytes 6688–6717 (30 bytes).
          /// </summary>
          static public System.String Text240() {
               return App.Localization.StringTable.Cache[240] ?? App.Localization.StringTable.DecodeString(240, 6688, 30);
          }
          /// <summary>
          /// Reads bytes 6718–6776 (59 bytes).
          /// </summary>
          static public System.String Text241() {
               return App.Localization.StringTable.Cache[241] ?? App.Localization.StringTable.DecodeString(241, 6718, 59);
          }
          /// <summary>
          /// Reads bytes 6777–6837 (61 bytes).
          /// </summary>
          static public System.String Text242() {
               return App.Localization.StringTable.Cache[242] ?? App.Localization.StringTable.DecodeString(242, 6777, 61);
          }
          /// <summary>
          /// Reads bytes 6838–6918 (81 bytes).
          /// </summary>
          static public System.String Text243() {
               return App.Localization.StringTable.Cache[243] ?? App.Localization.StringTable.DecodeString(243, 6838, 81);
          }
          /// <summary>
          /// Reads bytes 6919–6971 (53 bytes).
          /// </summary>
          static public System.String Text244() {
               return App.Localization.StringTable.Cache[244] ?? App.Localization.StringTable.DecodeString(244, 6919, 53);
          }
          /// <summary>
          /// Reads bytes 6972–7007 (36 bytes).
          /// </summary>
          static public System.String Text245() {
               return App.Localization.StringTable.Cache[245] ?? App.Localization.StringTable.DecodeString(245, 6972, 36);
          }
          /// <summary>
          /// Reads bytes 7008–7086 (79 bytes).
          /// </summary>
          static public System.String Text246() {
               return App.Localization.StringTable.Cache[246] ?? App.Localization.StringTable.DecodeString(246, 7008, 79);
          }
          /// <summary>
          /// Reads bytes 7087–7114 (28 bytes).
          /// </summary>
          static public System.String Text247() {
               return App.Localization.StringTable.Cache[247] ?? App.Localization.StringTable.DecodeString(247, 7087, 28);
          }
          /// <summary>
          /// Reads bytes 7115–7182 (68 bytes).
          /// </summary>
          static public System.String Text248() {
               return App.Localization.StringTable.Cache[248] ?? App.Localization.StringTable.DecodeString(248, 7115, 68);
          }
          /// <summary>
          /// Reads bytes 7183–7210 (28 bytes).
          /// </summary>
          static public System.String Text249() {
               return App.Localization.StringTable.Cache[249] ?? App.Localization.StringTable.DecodeString(249, 7183, 28);
          }
          /// <summary>
          /// Reads bytes 7211–7260 (50 bytes).
          /// </summary>
          static public System.String Text250() {
               return App.Localization.StringTable.Cache[250] ?? App.Localization.StringTable.DecodeString(250, 7211, 50);
          }
          /// <summary>
          /// Reads bytes 7261–7280 (20 bytes).
          /// </summary>
          static public System.String Text251() {
               return App.Localization.StringTable.Cache[251] ?? App.Localization.StringTable.DecodeString(251, 7261, 20);
          }
          /// <summary>
          /// Reads bytes 7281–7312 (32 bytes).
          /// </summary>
          static public System.String Text252() {
               return App.Localization.StringTable.Cache[252] ?? App.Localization.StringTable.DecodeString(252, 7281, 32);
          }
          /// <summary>
          /// Reads bytes 7313–7330 (18 bytes).
          /// </summary>
          static public System.String Text253() {
               return App.Localization.StringTable.Cache[253] ?? App.Localization.StringTable.DecodeString(253, 7313, 18);
          }
          /// <summary>
          /// Reads bytes 7331–7387 (57 bytes).
          /// </summary>
          static public System.String Text254() {
               return App.Localization.StringTable.Cache[254] ?? App.Localization.StringTable.DecodeString(254, 7331, 57);
          }
          /// <summary>
          /// Reads bytes 7388–7431 (44 bytes).
          /// </summary>
          static public System.String Text255() {
               return App.Localization.StringTable.Cache[255] ?? App.Localization.StringTable.DecodeString(255, 7388, 44);
          }
          /// <summary>
          /// Reads bytes 7432–7511 (80 bytes).
          /// </summary>
          static public System.String Text256() {
               return App.Localization.StringTable.Cache[256] ?? App.Localization.StringTable.DecodeString(256, 7432, 80);
          }
          /// <summary>
          /// Reads bytes 7512–7540 (29 bytes).
          /// </summary>
          static public System.String Text257() {
               return App.Localization.StringTable.Cache[257] ?? App.Localization.StringTable.DecodeString(257, 7512, 29);
          }
          /// <summary>
          /// Reads bytes 7541–7609 (69 bytes).
          /// </summary>
          static public System.String Text258() {
               return App.Localization.StringTable.Cache[258] ?? App.Localization.StringTable.DecodeString(258, 7541, 69);
          }
          /// <summary>
          /// Reads bytes 7610–7691 (82 bytes).
          /// </summary>
          static public System.String Text259() {
               return App.Localization.StringTable.Cache[259] ?? App.Localization.StringTable.DecodeString(259, 7610, 82);
          }
          /// <summary>
          /// Reads bytes 7692–7726 (35 bytes).
          /// </summary>
          static public System.String Text260() {
               return App.Localization.StringTable.Cache[260] ?? App.Localization.StringTable.DecodeString(260, 7692, 35);
          }
          /// <summary>
          /// Reads bytes 7727–7730 (4 bytes).
          /// </summary>
          static public System.String Text261() {
               return App.Localization.StringTable.Cache[261] ?? App.Localization.StringTable.DecodeString(261, 7727, 4);
          }
          /// <summary>
          /// Reads bytes 7731–7759 (29 bytes).
          /// </summary>
          static public System.String Text262() {
               return App.Localization.StringTable.Cache[262] ?? App.Localization.StringTable.DecodeString(262, 7731, 29);
          }
          /// <summary>
          /// Reads bytes 7760–7845 (86 bytes).
          /// </summary>
          static public System.String Text263() {
               return App.Localization.StringTable.Cache[263] ?? App.Localization.StringTable.DecodeString(263, 7760, 86);
          }
          /// <summary>
          /// Reads bytes 7846–7879 (34 bytes).
          /// </summary>
          static public System.String Text264() {
               return App.Localization.StringTable.Cache[264] ?? App.Localization.StringTable.DecodeString(264, 7846, 34);
          }
          /// <summary>
          /// Reads bytes 7880–7952 (73 bytes).
          /// </summary>
          static public System.String Text265() {
               return App.Localization.StringTable.Cache[265] ?? App.Localization.StringTable.DecodeString(265, 7880, 73);
          }
          /// <summary>
          /// Reads bytes 7953–8046 (94 bytes).
          /// </summary>
          static public System.String Text266() {
               return App.Localization.StringTable.Cache[266] ?? App.Localization.StringTable.DecodeString(266, 7953, 94);
          }
          /// <summary>
          /// Reads bytes 8047–8083 (37 bytes).
          /// </summary>
          static public System.String Text267() {
               return App.Localization.StringTable.Cache[267] ?? App.Localization.StringTable.DecodeString(267, 8047, 37);
          }
          /// <summary>
          /// Reads bytes 8084–8107 (24 bytes).
          /// </summary>
          static public System.String Text268() {
               return App.Localization.StringTable.Cache[268] ?? App.Localization.StringTable.DecodeString(268, 8084, 24);
          }
          /// <summary>
          /// Reads bytes 8108–8192 (85 bytes).
          /// </summary>
          static public System.String Text269() {
               return App.Localization.StringTable.Cache[269] ?? App.Localization.StringTable.DecodeString(269, 8108, 85);
          }
          /// <summary>
          /// Reads bytes 8193–8237 (45 bytes).
          /// </summary>
          static public System.String Text270() {
               return App.Localization.StringTable.Cache[270] ?? App.Localization.StringTable.DecodeString(270, 8193, 45);
          }
          /// <summary>
          /// Reads bytes 8238–8258 (21 bytes).
          /// </summary>
          static public System.String Text271() {
               return App.Localization.StringTable.Cache[271] ?? App.Localization.StringTable.DecodeString(271, 8238, 21);
          }
          /// <summary>
          /// Reads bytes 8259–8279 (21 bytes).
          /// </summary>
          static public System.String Text272() {
               return App.Localization.StringTable.Cache[272] ?? App.Localization.StringTable.DecodeString(272, 8259, 21);
          }
          /// <summary>
          /// Reads bytes 8280–8319 (40 bytes).
          /// </summary>
          static public System.String Text273() {
               return App.Localization.StringTable.Cache[273] ?? App.Localization.StringTable.DecodeString(273, 8280, 40);
          }
          /// <summary>
          /// Reads bytes 8320–8342 (23 bytes).
          /// </summary>
          static public System.String Text274() {
               return App.Localization.StringTable.Cache[274] ?? App.Localization.StringTable.DecodeString(274, 8320, 23);
          }
          /// <summary>
          /// Reads bytes 8343–8364 (22 bytes).
          /// </summary>
          static public System.String Text275() {
               return App.Localization.StringTable.Cache[275] ?? App.Localization.StringTable.DecodeString(275, 8343, 22);
          }
          /// <summary>
          /// Reads bytes 8365–8397 (33 bytes).
          /// </summary>
          static public System.String Text276() {
               return App.Localization.StringTable.Cache[276] ?? App.Localization.StringTable.DecodeString(276, 8365, 33);
          }
          /// <summary>
          /// Reads bytes 8398–8401 (4 bytes).
          /// </summary>
          static public System.String Text277() {
               return App.Localization.StringTable.Cache[277] ?? App.Localization.StringTable.DecodeString(277, 8398, 4);
          }
          /// <summary>
          /// Reads bytes 8402–8431 (30 bytes).
          /// </summary>
          static public System.String Text278() {
               return App.Localization.StringTable.Cache[278] ?? App.Localization.StringTable.DecodeString(278, 8402, 30);
          }
          /// <summary>
          /// Reads bytes 8432–8447 (16 bytes).
          /// </summary>
          static public System.String Text279() {
               return App.Localization.StringTable.Cache[279] ?? App.Localization.StringTable.DecodeString(279, 8432, 16);
          }
          /// <summary>
          /// Reads bytes 8448–8449 (2 bytes).
          /// </summary>
          static public System.String Text280() {
               return App.Localization.StringTable.Cache[280] ?? App.Localization.StringTable.DecodeString(280, 8448, 2);
          }
          /// <summary>
          /// Reads bytes 8450–8477 (28 bytes).
          /// </summary>
          static public System.String Text281() {
               return App.Localization.StringTable.Cache[281] ?? App.Localization.StringTable.DecodeString(281, 8450, 28);
          }
          /// <summary>
          /// Reads bytes 8478–8483 (6 bytes).
          /// </summary>
          static public System.String Text282() {
               return App.Localization.StringTable.Cache[282] ?? App.Localization.StringTable.DecodeString(282, 8478, 6);
          }
          /// <summary>
          /// Reads bytes 8484–8499 (16 bytes).
          /// </summary>
          static public System.String Text283() {
               return App.Localization.StringTable.Cache[283] ?? App.Localization.StringTable.DecodeString(283, 8484, 16);
          }
          /// <summary>
          /// Reads bytes 8500–8503 (4 bytes).
          /// </summary>
          static public System.String Text284() {
               return App.Localization.StringTable.Cache[284] ?? App.Localization.StringTable.DecodeString(284, 8500, 4);
          }
          /// <summary>
          /// Reads bytes 8504–8513 (10 bytes).
          /// </summary>
          static public System.String Text285() {
               return App.Localization.StringTable.Cache[285] ?? App.Localization.StringTable.DecodeString(285, 8504, 10);
          }
          /// <summary>
          /// Reads bytes 8514–8517 (4 bytes).
          /// </summary>
          static public System.String Text286() {
               return App.Localization.StringTable.Cache[286] ?? App.Localization.StringTable.DecodeString(286, 8514, 4);
          }
          /// <summary>
          /// Reads bytes 8518–8541 (24 bytes).
          /// </summary>
          static public System.String Text287() {
               return App.Localization.StringTable.Cache[287] ?? App.Localization.StringTable.DecodeString(287, 8518, 24);
          }
          /// <summary>
          /// Reads bytes 8542–8551 (10 bytes).
          /// </summary>
          static public System.String Text288() {
               return App.Localization.StringTable.Cache[288] ?? App.Localization.StringTable.DecodeString(288, 8542, 10);
          }
          /// <summary>
          /// Reads bytes 8552–8555 (4 bytes).
          /// </summary>
          static public System.String Text289() {
               return App.Localization.StringTable.Cache[289] ?? App.Localization.StringTable.DecodeString(289, 8552, 4);
          }
          /// <summary>
          /// Reads bytes 8556–8559 (4 bytes).
          /// </summary>
          static public System.String Text290() {
               return App.Localization.StringTable.Cache[290] ?? App.Localization.StringTable.DecodeString(290, 8556, 4);
          }
          /// <summary>
          /// Reads bytes 8560–8563 (4 bytes).
          /// </summary>
          static public System.String Text291() {
               return App.Localization.StringTable.Cache[291] ?? App.Localization.StringTable.DecodeString(291, 8560, 4);
          }
          /// <summary>
          /// Reads bytes 8564–8575 (12 bytes).
          /// </summary>
          static public System.String Text292() {
               return App.Localization.StringTable.Cache[292] ?? App.Localization.StringTable.DecodeString(292, 8564, 12);
          }
          /// <summary>
          /// Reads bytes 8576–8609 (34 bytes).
          /// </summary>
          static public System.String Text293() {
               return App.Localization.StringTable.Cache[293] ?? App.Localization.StringTable.DecodeString(293, 8576, 34);
          }
          /// <summary>
          /// Reads bytes 8610–8646 (37 bytes).
          /// </summary>
          static public System.String Text294() {
               return App.Localization.StringTable.Cache[294] ?? App.Localization.StringTable.DecodeString(294, 8610, 37);
          }
          /// <summary>
          /// Reads bytes 8647–8698 (52 bytes).
          /// </summary>
          static public System.String Text295() {
               return App.Localization.StringTable.Cache[295] ?? App.Localization.StringTable.DecodeString(295, 8647, 52);
          }
          /// <summary>
          /// Reads bytes 8699–8756 (58 bytes).
          /// </summary>
          static public System.String Text296() {
               return App.Localization.StringTable.Cache[296] ?? App.Localization.StringTable.DecodeString(296, 8699, 58);
          }
          /// <summary>
          /// Reads bytes 8757–8800 (44 bytes).
          /// </summary>
          static public System.String Text297() {
               return App.Localization.StringTable.Cache[297] ?? App.Localization.StringTable.DecodeString(297, 8757, 44);
          }
          /// <summary>
          /// Reads bytes 8801–8846 (46 bytes).
          /// </summary>
          static public System.String Text298() {
               return App.Localization.StringTable.Cache[298] ?? App.Localization.StringTable.DecodeString(298, 8801, 46);
          }
          /// <summary>
          /// Reads bytes 8847–8901 (55 bytes).
          /// </summary>
          static public System.String Text299() {
               return App.Localization.StringTable.Cache[299] ?? App.Localization.StringTable.DecodeString(299, 8847, 55);
          }
          /// <summary>
          /// Reads bytes 8902–8954 (53 bytes).
          /// </summary>
          static public System.String Text300() {
               return App.Localization.StringTable.Cache[300] ?? App.Localization.StringTable.DecodeString(300, 8902, 53);
          }
          /// <summary>
          /// Reads bytes 8955–8996 (42 bytes).
          /// </summary>
          static public System.String Text301() {
               return App.Localization.StringTable.Cache[301] ?? App.Localization.StringTable.DecodeString(301, 8955, 42);
          }
          /// <summary>
          /// Reads bytes 8997–9011 (15 bytes). This starts a run of nine 15-byte slices, Text302 to
          /// Text310, each beginning 15 bytes after the one before.
          /// </summary>
          static public System.String Text302() {
               return App.Localization.StringTable.Cache[302] ?? App.Localization.StringTable.DecodeString(302, 8997, 15);
          }
          /// <summary>
          /// Reads bytes 9012–9026 (15 bytes), that is 8997 + 15.
          /// </summary>
          static public System.String Text303() {
               return App.Localization.StringTable.Cache[303] ?? App.Localization.StringTable.DecodeString(303, 9012, 15);
          }
          /// <summary>
          /// Reads bytes 9027–9041 (15 bytes).
          /// </summary>
          static public System.String Text304() {
               return App.Localization.StringTable.Cache[304] ?? App.Localization.StringTable.DecodeString(304, 9027, 15);
          }
          /// <summary>
          /// Reads bytes 9042–9056 (15 bytes).
          /// </summary>
          static public System.String Text305() {
               return App.Localization.StringTable.Cache[305] ?? App.Localization.StringTable.DecodeString(305, 9042, 15);
          }
          /// <summary>
          /// Reads bytes 9057–9071 (15 bytes).
          /// </summary>
          static public System.String Text306() {
               return App.Localization.StringTable.Cache[306] ?? App.Localization.StringTable.DecodeString(306, 9057, 15);
          }
          /// <summary>
          /// Reads bytes 9072–9086 (15 bytes).
          /// </summary>
          static public System.String Text307() {
               return App.Localization.StringTable.Cache[307] ?? App.Localization.StringTable.DecodeString(307, 9072, 15);
          }
          /// <summary>
          /// Reads bytes 9087–9101 (15 bytes).
          /// </summary>
          static public System.String Text308() {
               return App.Localization.StringTable.Cache[308] ?? App.Localization.StringTable.DecodeString(308, 9087, 15);
          }
          /// <summary>
          /// Reads bytes 9102–9116 (15 bytes).
          /// </summary>
          static public System.String Text309() {
               return App.Localization.StringTable.Cache[309] ?? App.Localization.StringTable.DecodeString(309, 9102, 15);
          }
          /// <summary>
          /// Reads bytes 9117–9131 (15 bytes), the last of the run: 8997 + 9 × 15 = 9132, where
          /// Text311 starts.
          /// </summary>
          static public System.String Text310() {
               return App.Localization.StringTable.Cache[310] ?? App.Localization.StringTable.DecodeString(310, 9117, 15);
          }
          /// <summary>
          /// Reads bytes 9132–9170 (39 bytes).
          /// </summary>
          static public System.String Text311() {
               return App.Localization.StringTable.Cache[311] ?? App.Localization.StringTable.DecodeString(311, 9132, 39);
          }
          /// <summary>
          /// Reads bytes 9171–9179 (9 bytes).
          /// </summary>
          static public System.String Text312() {
               return App.Localization.StringTable.Cache[312] ?? App.Localization.StringTable.DecodeString(312, 9171, 9);
          }
          /// <summary>
          /// Reads bytes 9180–9236 (57 bytes).
          /// </summary>
          static public System.String Text313() {
               return App.Localization.StringTable.Cache[313] ?? App.Localization.StringTable.DecodeString(313, 9180, 57);
          }
          /// <summary>
          /// Reads bytes 9237–9262 (26 bytes).
          /// </summary>
          static public System.String Text314() {
               return App.Localization.StringTable.Cache[314] ?? App.Localization.StringTable.DecodeString(314, 9237, 26);
          }
          /// <summary>
          /// Reads bytes 9263–9274 (12 bytes).
          /// </summary>
          static public System.String Text315() {
               return App.Localization.StringTable.Cache[315] ?? App.Localization.StringTable.DecodeString(315, 9263, 12);
          }
          /// <summary>
          /// Reads bytes 9275–9278 (4 bytes).
          /// </summary>
          static public System.String Text316() {
               return App.Localization.StringTable.Cache[316] ?? App.Localization.StringTable.DecodeString(316, 9275, 4);
          }
          /// <summary>
          /// Reads bytes 9279–9282 (4 bytes).
          /// </summary>
          static public System.String Text317() {
               return App.Localization.StringTable.Cache[317] ?? App.Localization.StringTable.DecodeString(317, 9279, 4);
          }
          /// <summary>
          /// Reads bytes 9283–9316 (34 bytes).
          /// </summary>
          static public System.String Text318() {
               return App.Localization.StringTable.Cache[318] ?? App.Localization.StringTable.DecodeString(318, 9283, 34);
          }
          /// <summary>
          /// Reads bytes 9317–9322 (6 bytes).
          /// </summary>
          static public System.String Text319() {
               return App.Localization.StringTable.Cache[319] ?? App.Localization.StringTable.DecodeString(319, 9317, 6);
          }
          /// <summary>
          /// Reads bytes 9323–9326 (4 bytes).
          /// </summary>
          static public System.String Text320() {
               return App.Localization.StringTable.Cache[320] ?? App.Localization.StringTable.DecodeString(320, 9323, 4);
          }
          /// <summary>
          /// Reads bytes 9327–9338 (12 bytes).
          /// </summary>
          static public System.String Text321() {
               return App.Localization.StringTable.Cache[321] ?? App.Localization.StringTable.DecodeString(321, 9327, 12);
          }
          /// <summary>
          /// Reads bytes 9339–9342 (4 bytes).
          /// </summary>
          static public System.String Text322() {
               return App.Localization.StringTable.Cache[322] ?? App.Localization.StringTable.DecodeString(322, 9339, 4);
          }
          /// <summary>
          /// Reads bytes 9343–9346 (4 bytes).
          /// </summary>
          static public System.String Text323() {
               return App.Localization.StringTable.Cache[323] ?? App.Localization.StringTable.DecodeString(323, 9343, 4);
          }
          /// <summary>
          /// Reads bytes 9347–9357 (11 bytes).
          /// </summary>
          static public System.String Text324() {
               return App.Localization.StringTable.Cache[324] ?? App.Localization.StringTable.DecodeString(324, 9347, 11);
          }
          /// <summary>
          /// Reads bytes 9358–9365 (8 bytes).
          /// </summary>
          static public System.String Text325() {
               return App.Localization.StringTable.Cache[325] ?? App.Localization.StringTable.DecodeString(325, 9358, 8);
          }
          /// <summary>
          /// Reads bytes 9366–9379 (14 bytes).
          /// </summary>
          static public System.String Text326() {
               return App.Localization.StringTable.Cache[326] ?? App.Localization.StringTable.DecodeString(326, 9366, 14);
          }
          /// <summary>
          /// Reads bytes 9380–9381 (2 bytes).
          /// </summary>
          static public System.String Text327() {
               return App.Localization.StringTable.Cache[327] ?? App.Localization.StringTable.DecodeString(327, 9380, 2);
          }
          /// <summary>
          /// Reads bytes 9382–9383 (2 bytes).
          /// </summary>
          static public System.String Text328() {
               return App.Localization.StringTable.Cache[328] ?? App.Localization.StringTable.DecodeString(328, 9382, 2);
          }
          /// <summary>
          /// Reads bytes 9384–9389 (6 bytes).
          /// </summary>
          static public System.String Text329() {
               return App.Localization.StringTable.Cache[329] ?? App.Localization.StringTable.DecodeString(329, 9384, 6);
          }
          /// <summary>
          /// Reads bytes 9390–9391 (2 bytes).
          /// </summary>
          static public System.String Text330() {
               return App.Localization.StringTable.Cache[330] ?? App.Localization.StringTable.DecodeString(330, 9390, 2);
          }
          /// <summary>
          /// Reads bytes 9392–9394 (3 bytes).
          /// </summary>
          static public System.String Text331() {
               return App.Localization.StringTable.Cache[331] ?? App.Localization.StringTable.DecodeString(331, 9392, 3);
          }
          /// <summary>
          /// Reads bytes 9395–9406 (12 bytes).
          /// </summary>
          static public System.String Text332() {
               return App.Localization.StringTable.Cache[332] ?? App.Localization.StringTable.DecodeString(332, 9395, 12);
          }
          /// <summary>
          /// Reads bytes 9407–9411 (5 bytes).
          /// </summary>
          static public System.String Text333() {
               return App.Localization.StringTable.Cache[333] ?? App.Localization.StringTable.DecodeString(333, 9407, 5);
          }
          /// <summary>
          /// Reads bytes 9412–9419 (8 bytes).
          /// </summary>
          static public System.String Text334() {
               return App.Localization.StringTable.Cache[334] ?? App.Localization.StringTable.DecodeString(334, 9412, 8);
          }
          /// <summary>
          /// Reads bytes 9420–9423 (4 bytes).
          /// </summary>
          static public System.String Text335() {
               return App.Localization.StringTable.Cache[335] ?? App.Localization.StringTable.DecodeString(335, 9420, 4);
          }
          /// <summary>
          /// Reads bytes 9424–9434 (11 bytes).
          /// </summary>
          static public System.String Text336() {
               return App.Localization.StringTable.Cache[336] ?? App.Localization.StringTable.DecodeString(336, 9424, 11);
          }
          /// <summary>
          /// Reads bytes 9435–9448 (14 bytes).
          /// </summary>
          static public System.String Text337() {
               return App.Localization.StringTable.Cache[337] ?? App.Localization.StringTable.DecodeString(337, 9435, 14);
          }
          /// <summary>
          /// Reads bytes 9449–9456 (8 bytes).
          /// </summary>
          static public System.String Text338() {
               return App.Localization.StringTable.Cache[338] ?? App.Localization.StringTable.DecodeString(338, 9449, 8);
          }
          /// <summary>
          /// Reads bytes 9457–9460 (4 bytes).
          /// </summary>
          static public System.String Text339() {
               return App.Localization.StringTable.Cache[339] ?? App.Localization.StringTable.DecodeString(339, 9457, 4);
          }
          /// <summary>
          /// Reads bytes 9461–9468 (8 bytes).
          /// </summary>
          static public System.String Text340() {
               return App.Localization.StringTable.Cache[340] ?? App.Localization.StringTable.DecodeString(340, 9461, 8);
          }
          /// <summary>
          /// Reads bytes 9469–9478 (10 bytes).
          /// </summary>
          static public System.String Text341() {
               return App.Localization.StringTable.Cache[341] ?? App.Localization.StringTable.DecodeString(341, 9469, 10);
          }
          /// <summary>
          /// Reads bytes 9479–9485 (7 bytes).
          /// </summary>
          static public System.String Text342() {
               return App.Localization.StringTable.Cache[342] ?? App.Localization.StringTable.DecodeString(342, 9479, 7);
          }
          /// <summary>
          /// Reads bytes 9486–9489 (4 bytes).
          /// </summary>
          static public System.String Text343() {
               return App.Localization.StringTable.Cache[343] ?? App.Localization.StringTable.DecodeString(343, 9486, 4);
          }
          /// <summary>
          /// Reads bytes 9490–9495 (6 bytes).
          /// </summary>
          static public System.String Text344() {
               return App.Localization.StringTable.Cache[344] ?? App.Localization.StringTable.DecodeString(344, 9490, 6);
          }
          /// <summary>
          /// Reads bytes 9496–9505 (10 bytes).
          /// </summary>
          static public System.String Text345() {
               return App.Localization.StringTable.Cache[345] ?? App.Localization.StringTable.DecodeString(345, 9496, 10);
          }
          /// <summary>
          /// Reads bytes 9506–9511 (6 bytes).
          /// </summary>
          static public System.String Text346() {
               return App.Localization.StringTable.Cache[346] ?? App.Localization.StringTable.DecodeString(346, 9506, 6);
          }
          /// <summary>
          /// Reads bytes 9512–9556 (45 bytes).
          /// </summary>
          static public System.String Text347() {
               return App.Localization.StringTable.Cache[347] ?? App.Localization.StringTable.DecodeString(347, 9512, 45);
          }
          /// <summary>
          /// Reads bytes 9557–9583 (27 bytes).
          /// </summary>
          static public System.String Text348() {
               return App.Localization.StringTable.Cache[348] ?? App.Localization.StringTable.DecodeString(348, 9557, 27);
          }
          /// <summary>
          /// Reads bytes 9584–9612 (29 bytes).
          /// </summary>
          static public System.String Text349() {
               return App.Localization.StringTable.Cache[349] ?? App.Localization.StringTable.DecodeString(349, 9584, 29);
          }
          /// <summary>
          /// Reads bytes 9613–9662 (50 bytes).
          /// </summary>
          static public System.String Text350() {
               return App.Localization.StringTable.Cache[350] ?? App.Localization.StringTable.DecodeString(350, 9613, 50);
          }
          /// <summary>
          /// Reads bytes 9663–9707 (45 bytes).
          /// </summary>
          static public System.String Text351() {
               return App.Localization.StringTable.Cache[351] ?? App.Localization.StringTable.DecodeString(351, 9663, 45);
          }
          /// <summary>
          /// Reads bytes 9708–9743 (36 bytes).
          /// </summary>
          static public System.String Text352() {
               return App.Localization.StringTable.Cache[352] ?? App.Localization.StringTable.DecodeString(352, 9708, 36);
          }
          /// <summary>
          /// Reads bytes 9744–9780 (37 bytes).
          /// </summary>
          static public System.String Text353() {
               return App.Localization.StringTable.Cache[353] ?? App.Localization.StringTable.DecodeString(353, 9744, 37);
          }
          /// <summary>
          /// Reads bytes 9781–9825 (45 bytes).
          /// </summary>
          static public System.String Text354() {
               return App.Localization.StringTable.Cache[354] ?? App.Localization.StringTable.DecodeString(354, 9781, 45);
          }
          /// <summary>
          /// Reads bytes 9826–9829 (4 bytes).
          /// </summary>
          static public System.String Text355() {
               return App.Localization.StringTable.Cache[355] ?? App.Localization.StringTable.DecodeString(355, 9826, 4);
          }
          /// <summary>
          /// Reads bytes 9830–9837 (8 bytes).
          /// </summary>
          static public System.String Text356() {
               return App.Localization.StringTable.Cache[356] ?? App.Localization.StringTable.DecodeString(356, 9830, 8);
          }
          /// <summary>
          /// Reads bytes 9838–9845 (8 bytes).
          /// </summary>
          static public System.String Text357() {
               return App.Localization.StringTable.Cache[357] ?? App.Localization.StringTable.DecodeString(357, 9838, 8);
          }
          /// <summary>
          /// Reads bytes 9846–9865 (20 bytes).
          /// </summary>
          static public System.String Text358() {
               return App.Localization.StringTable.Cache[358] ?? App.Localization.StringTable.DecodeString(358, 9846, 20);
          }
          /// <summary>
          /// Reads bytes 9866–9867 (2 bytes).
          /// </summary>
          static public System.String Text359() {
               return App.Localization.StringTable.Cache[359] ?? App.Localization.StringTable.DecodeString(359, 9866, 2);
          }
          /// <summary>
          /// Reads bytes 9868–9905 (38 bytes).
          /// </summary>
          static public System.String Text360() {
               return App.Localization.StringTable.Cache[360] ?? App.Localization.StringTable.DecodeString(360, 9868, 38);
          }
          /// <summary>
          /// Reads bytes 9906–9919 (14 bytes).
          /// </summary>
          static public System.String Text361() {
               return App.Localization.StringTable.Cache[361] ?? App.Localization.StringTable.DecodeString(361, 9906, 14);
          }
          /// <summary>
          /// Reads bytes 9920–9933 (14 bytes).
          /// </summary>
          static public System.String Text362() {
               return App.Localization.StringTable.Cache[362] ?? App.Localization.StringTable.DecodeString(362, 9920, 14);
          }
          /// <summary>
          /// Reads bytes 9934–9962 (29 bytes).
          /// </summary>
          static public System.String Text363() {
               return App.Localization.StringTable.Cache[363] ?? App.Localization.StringTable.DecodeString(363, 9934, 29);
          }
          /// <summary>
          /// Reads bytes 9963–9997 (35 bytes).
          /// </summary>
          static public System.String Text364() {
               return App.Localization.StringTable.Cache[364] ?? App.Localization.StringTable.DecodeString(364, 9963, 35);
          }
          /// <summary>
          /// Reads bytes 9998–10009 (12 bytes).
          /// </summary>
          static public System.String Text365() {
               return App.Localization.StringTable.Cache[365] ?? App.Localization.StringTable.DecodeString(365, 9998, 12);
          }
          /// <summary>
          /// Reads bytes 10010–10013 (4 bytes).
          /// </summary>
          static public System.String Text366() {
               return App.Localization.StringTable.Cache[366] ?? App.Localization.StringTable.DecodeString(366, 10010, 4);
          }
          /// <summary>
          /// Reads bytes 10014–10023 (10 bytes).
          /// </summary>
          static public System.String Text367() {
               return App.Localization.StringTable.Cache[367] ?? App.Localization.StringTable.DecodeString(367, 10014, 10);
          }
          /// <summary>
          /// Reads bytes 10024–10027 (4 bytes).
          /// </summary>
          static public System.String Text368() {
               return App.Localization.StringTable.Cache[368] ?? App.Localization.StringTable.DecodeString(368, 10024, 4);
          }
          /// <summary>
          /// Reads bytes 10028–10031 (4 bytes).
          /// </summary>
          static public System.String Text369() {
               return App.Localization.StringTable.Cache[369] ?? App.Localization.StringTable.DecodeString(369, 10028, 4);
          }
          /// <summary>
          /// Reads bytes 10032–10035 (4 bytes).
          /// </summary>
          static public System.String Text370() {
               return App.Localization.StringTable.Cache[370] ?? App.Localization.StringTable.DecodeString(370, 10032, 4);
          }
          /// <summary>
          /// Reads bytes 10036–10049 (14 bytes).
          /// </summary>
          static public System.String Text371() {
               return App.Localization.StringTable.Cache[371] ?? App.Localization.StringTable.DecodeString(371, 10036, 14);
          }
          /// <summary>
          /// Reads bytes 10050–10058 (9 bytes).
          /// </summary>
          static public System.String Text372() {
               return App.Localization.StringTable.Cache[372] ?? App.Localization.StringTable.DecodeString(372, 10050, 9);
          }
          /// <summary>
          /// Reads bytes 10059–10064 (6 bytes).
          /// </summary>
          static public System.String Text373() {
               return App.Localization.StringTable.Cache[373] ?? App.Localization.StringTable.DecodeString(373, 10059, 6);
          }
          /// <summary>
          /// Reads bytes 10065–10069 (5 bytes).
          /// </summary>
          static public System.String Text374() {
               return App.Localization.StringTable.Cache[374] ?? App.Localization.StringTable.DecodeString(374, 10065, 5);
          }
          /// <summary>
          /// Reads bytes 10070–10077 (8 bytes).
          /// </summary>
          static public System.String Text375() {
               return App.Localization.StringTable.Cache[375] ?? App.Localization.StringTable.DecodeString(375, 10070, 8);
          }
          /// <summary>
          /// Reads bytes 10078–10083 (6 bytes).
          /// </summary>
          static public System.String Text376() {
               return App.Localization.StringTable.Cache[376] ?? App.Localization.StringTable.DecodeString(376, 10078, 6);
          }
          /// <summary>
          /// Reads bytes 10084–10089 (6 bytes).
          /// </summary>
          static public System.String Text377() {
               return App.Localization.StringTable.Cache[377] ?? App.Localization.StringTable.DecodeString(377, 10084, 6);
          }
          /// <summary>
          /// Reads bytes 10090–10093 (4 bytes).
          /// </summary>
          static public System.String Text378() {
               return App.Localization.StringTable.Cache[378] ?? App.Localization.StringTable.DecodeString(378, 10090, 4);
          }
          /// <summary>
          /// Reads bytes 10094–10098 (5 bytes).
          /// </summary>
          static public System.String Text379() {
               return App.Localization.StringTable.Cache[379] ?? App.Localization.StringTable.DecodeString(379, 10094, 5);
          }
          /// <summary>
          /// Reads bytes 10099–10112 (14 bytes).
          /// </summary>
          static public System.String Text380() {
               return App.Localization.StringTable.Cache[380] ?? App.Localization.StringTable.DecodeString(380, 10099, 14);
          }
          /// <summary>
          /// Reads bytes 10113–10124 (12 bytes).
          /// </summary>
          static public System.String Text381() {
               return App.Localization.StringTable.Cache[381] ?? App.Localization.StringTable.DecodeString(381, 10113, 12);
          }
          /// <summary>
          /// Reads bytes 10125–10129 (5 bytes).
          /// </summary>
          static public System.String Text382() {
               return App.Localization.StringTable.Cache[382] ?? App.Localization.StringTable.DecodeString(382, 10125, 5);
          }
          /// <summary>
          /// Reads bytes 10130–10145 (16 bytes).
          /// </summary>
          static public System.String Text383() {
               return App.Localization.StringTable.Cache[383] ?? App.Localization.StringTable.DecodeString(383, 10130, 16);
          }
          /// <summary>
          /// Reads bytes 10146–10191 (46 bytes).
          /// </summary>
          static public System.String Text384() {
               return App.Localization.StringTable.Cache[384] ?? App.Localization.StringTable.DecodeString(384, 10146, 46);
          }
          /// <summary>
          /// Reads the last slice, bytes 10192–10207 (16 bytes), and uses the last slot, 385. This
          /// sets the minimum sizes: 10192 + 16 = 10208 bytes for Data and 386 entries for Cache. A
          /// shorter Data makes this call throw.
          /// </summary>
          static public System.String Text385() {
               return App.Localization.StringTable.Cache[385] ?? App.Localization.StringTable.DecodeString(385, 10192, 16);
          }
     }
}
