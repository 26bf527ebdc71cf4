/*
 * Static helpers for byte-level protocol work: they pack and split bytes, words and 32-bit node
 * keys, convert between raw bytes and ASCII hex text, compute additive and XOR checksums, and
 * build and parse several framed messages. Hex text is turned into bytes by Str2HexByte, and the
 * CpyCStringToByte overloads write those bytes into a buffer in reverse order, so the last hex
 * pair lands first. GetASCIIFromBytes reads a buffer back to front and skips 0xAA, the default
 * fill byte of that copy. The frame builders write into a caller-supplied array and return the
 * number of bytes used. The parsers check fixed header bytes, the declared length and an end byte
 * before copying the payload out. No state is kept between calls.
 */
using System;
using System.Text;

namespace Common
{
    /*
     * 公用方法定义类
     */

    public class GlobalBaseFun
    {
        #region 公共方法
        //求x的y次方
        public static long Power(int x,int y)
        {
            // Any y of zero or less skips the loop and returns 1; e.g. Power(3, 4) multiplies 1 by
            // 3 four times to give 81.
            long iPower = 1;
            for (int i = 0; i < y; i++)
            {
                iPower = iPower * x;
            }
            return iPower;
        }

        public static void CpyCStringToByte(string fromStr, ref byte[] todata, int datalen, byte FillData = 0xAA)
        {
            // Same as the indexed overload, with the write starting at index 0 of todata.
            CpyCStringToByte(fromStr, ref todata, 0, datalen, FillData);
        }

        public static byte[] getBooleanArray(byte b)
        {
            byte[] array = new byte[8];
            // Fills from index 7 down while shifting the lowest bit out, so index 0 holds the most
            // significant bit; e.g. 0x05 gives {0,0,0,0,0,1,0,1}.
            for (int i = 7; i >= 0; i--)
            {
                array[i] = (byte)(b & 1);
                b = (byte)(b >> 1);
            }
            return array;
        }

        /// <summary>
        /// Decodes nLen ASCII hex characters into nLen / 2 bytes, two characters per byte with the
        /// first in the high nibble; with an odd nLen the last character is ignored, and bHex must
        /// hold at least nLen / 2 bytes.
        /// </summary>
        public static void Hexbin2Hex(byte[] bHexbin, byte[] bHex, int nLen)
        {
            //i用来计数, 运算中bHex[i]的左4位和右4位各对应一个Hex字符
            for (int i = 0; i < nLen / 2; i++)
            {

                // Any code below 65 is treated as a digit (minus 48) and anything else as a letter
                // (minus 55); e.g. "3A" is 0x33, 0x41, giving (3 << 4) | 10 = 0x3A.
                if (bHexbin[2 * i] < 65) //65为A的ASCII码
                {
                    bHex[i] = System.Convert.ToByte(((bHexbin[2 * i]) - 48) << 4 & 0xF0);           //byte范围-128~127
                }
                else
                {
                    bHex[i] = System.Convert.ToByte(((bHexbin[2 * i]) - 55) << 4 & 0xF0);           //大写字母HEX_2 --55=65-10
                }
                if (bHexbin[2 * i + 1] < 65)
                {
                    bHex[i] = (Byte)(bHex[i] | System.Convert.ToByte(((bHexbin[2 * i + 1]) - 48) & 0x0F));
                }
                else
                {
                    bHex[i] = (Byte)(bHex[i] | System.Convert.ToByte(((bHexbin[2 * i + 1]) - 55) & 0x0F));
                }
            }
        }
        ///获取RTU地址从字符串
        /// 
        public static int GetRtuAddressByStr(string strRtuAddress)
        {
            // Trims, left-pads with '0' to eight hex digits and then keeps only the first eight
            // characters, so a longer string loses its tail.
            string TemAddr = strRtuAddress.Trim();
            while (TemAddr.Length < 8)  //必须转换成双字
                TemAddr = TemAddr.Insert(0, "0");
            TemAddr = TemAddr.Substring(0, 8);
            byte[] RtuAddr = new byte[4];
            // The copy reverses the parsed bytes, so "00001234" is stored as {0x34, 0x12, 0x00,
            // 0x00} and the sum below gives 0x1234 = 4660, the hex value of the string.
            CpyCStringToByte(TemAddr, ref RtuAddr, 0, 4, 0xAA);
            return RtuAddr[0] + RtuAddr[1] * 0x100 + RtuAddr[2] * 0x10000 + RtuAddr[3] * 0x1000000;
        }

        /// <summary>
        /// 组合两个Byte类型变量为一个两个字节的2bit字为UInt16类型
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static UInt16 MAKEWORD(byte a, byte b)
        {
            // a becomes the low byte and b the high byte; e.g. MAKEWORD(0x34, 0x12) = 0x1234.
            return (UInt16)((byte)(a & 0xff) | (byte)(b & 0xff) << 8);
        }

        public static int MAKELONG(UInt16 a, UInt16 b)
        {
            // a fills bits 0-15 and b bits 16-31, so a b of 0x8000 or more sets the sign bit and
            // the int comes out negative.
            return (UInt16)(a & 0xffff) | (UInt16)(b & 0xffff) << 16;
        }

        public static ushort LOWORD(int uiValue)
        {
            return (ushort)(uiValue & 0x0000FFFF);
        }

        public static ushort HIWORD(int uiValue)
        {
            // Masking after the shift drops the sign bits that >> copies in for negative values,
            // so HIWORD(-1) is 0xFFFF.
            return (ushort)((uiValue >> 16) & 0x0000FFFF);
        }

        public static byte LOBYTE(UInt16 usValue)
        {
            return (byte)(usValue & 0x00FF);
        }

        public static byte HIBYTE(UInt16 usValue)
        {
            // LOBYTE and HIBYTE split a value the way MAKEWORD joins it.
            return (byte)((usValue >> 8) & 0x00FF);
        }

        //组合生成节点
        public static int MakeNode(Common.ObjDevDefine objType, int nObjID)
        {
            int iObjType = (int)objType;
            // Packs the type into the top 8 bits and the ID into the low 24 bits; e.g. type 2 with
            // ID 5 gives 0x02000005, and IDs above 0xFFFFFF lose their upper bits.
            int iValue = ((iObjType & 0xFF) << 24) | (nObjID & 0x00FFFFFF);
            return iValue;
        }

        //获取term的类型
        public static Common.ObjDevDefine GetNodeType(int NodeValue)
        {
            // >> on an int keeps the sign, so only types below 0x80 come back unchanged; a type
            // byte of 0x80 or more comes back negative.
            return (Common.ObjDevDefine)(NodeValue >> 24);
        }
        //获取term的ID
        public static int GetNodeID(int NodeValue)
        {
            // The low 24 bits, the ID part packed by MakeNode or MakeTreeNode.
            return NodeValue & 0x00FFFFFF;
        }

        //组合生成导航树节点
        public static int MakeTreeNode(int objType, int nObjID)
        {
            // Same packing as MakeNode, with the type given as a plain int.
            int iValue = ((objType & 0xFF) << 24) | (nObjID & 0x00FFFFFF);
            return iValue;
        }

        //获取term的类型
        public static int GetTreeNodeType(int NodeValue)
        {
            // As in GetNodeType, the top byte is read as signed.
            return NodeValue >> 24;
        }
        //获取term的ID
        public static int GetTreeNodeID(int NodeValue)
        {
            return NodeValue & 0x00FFFFFF;
        }

        public static byte[] Hexbin2Hex(byte[] bHexbin, int nLen)
        {
            // An odd length is rejected with null instead of dropping the last character as the
            // three-argument overload would.
            if (nLen % 2 != 0) return null;
            else
            {
                byte[] bHex = new byte[nLen / 2];
                Hexbin2Hex(bHexbin, bHex, nLen);
                return bHex;
            }

        }

        //转为整数值
        public static int StringToIntValue(string strValue)
        {
            int iValue = 0;
            try
            {
                Double dbValue = System.Convert.ToDouble(strValue);
                Double dbRound = Math.Round(dbValue, MidpointRounding.AwayFromZero);
                iValue = System.Convert.ToInt32(dbRound);
            }
            catch
            {
            }
            // Any failure in parsing or in the int conversion, such as non-numeric text or a value
            // outside the int range, is swallowed, so a bad string and "0" both give 0.
            return iValue;
        }

        //16进制--》16进制文本
        public static void Hex2Hexbin(byte[] bHex, byte[] bHexbin, int nLen)
        {
            // Writes each of the nLen input bytes as two uppercase ASCII hex characters, high
            // nibble first, so bHexbin needs room for 2 * nLen bytes; e.g. 0x3A becomes 0x33, 0x41
            // ("3A").
            byte HexB;
            int i = 0;

            for (; i < nLen; i++)
            {

                HexB = System.Convert.ToByte((bHex[i] >> 4) & 0x0F); //取出高4位
                if (HexB < 10)
                {
                    bHexbin[2 * i] = Convert.ToByte(HexB + 48);      //Hex_1
                }
                else
                {
                    bHexbin[2 * i] = Convert.ToByte(HexB + 55);      //大写字母HEX_1 --55=65-10
                }

                HexB = System.Convert.ToByte(bHex[i] & 0x0F);       //取出低4位
                if (HexB < 10)
                {
                    bHexbin[2 * i + 1] = System.Convert.ToByte(HexB + 48);      //Hex_2
                }
                else
                {
                    bHexbin[2 * i + 1] = System.Convert.ToByte(HexB + 55); //大写字母HEX_2 --55=65-10
                }
            }
        }

        /// <summary>
        /// 字节数组转字符串
        /// </summary>
        /// <param name="bytes">转换的字节数组</param>
        /// <param name="bAddSpace">True:每个字节之间用空格隔开</param>
        /// <returns></returns>
        public static string byteToHexStr(byte[] bytes,bool bAddSpace=true)
        {
            // A null array gives an empty string; with bAddSpace a space follows every byte
            // including the last, so {0x01, 0xAB} gives "01 AB ".
            string returnStr = "";
            if (bytes != null)
            {
                for (int i = 0; i < bytes.Length; i++)
                {
                    returnStr += bytes[i].ToString("X2");
                    if (bAddSpace)
                        returnStr += " ";
                }
            }
            return returnStr;
        }

        public static byte[] Hex2Hexbin(byte[] bHex, int nLen)
        {
            // Allocates exactly two output bytes per input byte before filling.
            byte[] bHexbin = new byte[nLen * 2];
            Hex2Hexbin(bHex, bHexbin, nLen);
            return bHexbin;
        }

        public static string Asc2Char(int asciiCode)
        {
            // Codes 128-255 pass this check, but ASCIIEncoding decodes them with its default
            // replacement, giving "?"; anything outside 0-255 throws.
            if (asciiCode >= 0 && asciiCode <= 255)
            {
                System.Text.ASCIIEncoding asciiEncoding = new System.Text.ASCIIEncoding();
                byte[] byteArray = new byte[] { (byte)asciiCode };
                return (asciiEncoding.GetString(byteArray));
            }
            else
            {
                throw new Exception("ASCII Code is not valid.");
            }
        }

        public static byte[] Str2Arr(string s)
        {
            // UnicodeEncoding is UTF-16 little-endian and GetBytes adds no byte-order mark, so
            // each char takes two bytes; Arr2Str decodes the same form.
            System.Text.UnicodeEncoding uniEncoding = new UnicodeEncoding();
            return uniEncoding.GetBytes(s);
        }

        public static string Arr2Str(byte[] buffer)
        {
            System.Text.UnicodeEncoding uniEncoding = new UnicodeEncoding();
            return uniEncoding.GetString(buffer, 0, buffer.Length);
        }

        public static byte CheckSum(byte[] dataBuf, int nLen)
        {
            // The byte sum wraps modulo 256, e.g. 0xF0 + 0x20 gives 0x10; an nLen of zero returns
            // 0.
            byte Cs = 0;
            for (int i = 0; i < nLen; i++)
                Cs += dataBuf[i];
            return Cs;
        }

        public static byte CheckSum(byte[] dataBuf, int nStartIndex, int nLen)
        {
            // Same modulo-256 sum over nLen bytes starting at nStartIndex.
            byte Cs = 0;
            for (int i = 0; i < nLen; i++)
                Cs += dataBuf[nStartIndex + i];
            return Cs;
        }

        public static byte CheckSum(byte[] dataBuf)
        {
            // Sums the whole array.
            return CheckSum(dataBuf, dataBuf.Length);
        }

        /// <summary>
        /// 异或校验
        /// </summary>
        /// <param name="Bytes"></param>
        /// <returns></returns>
        public static byte CheckOut_Xor(byte[] Bytes)
        {
            return CheckOut_Xor(Bytes, 0, Bytes.Length);
        }

        public static byte CheckOut_Xor(byte[] Bytes, int nIndex,int nLen)
        {
            // XOR of nLen bytes from nIndex; a byte XOR-ed twice cancels out, and an empty range
            // gives 0.
            byte CheckValue = 0;
            for (int i = nIndex; i < nIndex + nLen; i++)
                CheckValue ^= Bytes[i];
            return CheckValue;
        }

        /// <summary>
        /// 累加和校验
        /// </summary>
        /// <param name="Bytes"></param>
        /// <returns></returns>
        public static byte CheckOut_Sum(byte[] Bytes)
        {
            return CheckOut_Sum(Bytes,0,Bytes.Length);
        }
        public static byte CheckOut_Sum(byte[] Bytes,int nIndex,int nLen)
        {
            // Gives the same result as CheckSum(dataBuf, nStartIndex, nLen).
            byte CheckValue = 0;
            for (int i = nIndex; i < nLen+nIndex; i++)
                CheckValue += Bytes[i];
            return CheckValue;
        }

        public static byte[] Str2AscArr(string s)
        {
            // Non-ASCII chars are replaced by the ASCII encoder's fallback byte, so ASCII text
            // comes out as one byte per char.
            return System.Text.Encoding.Convert(Encoding.Unicode, Encoding.ASCII, Str2Arr(s));
        }

        public static byte[] Str2HexAscArr(string s)
        {
            // Turns each ASCII byte into two hex characters, so "A" (0x41) becomes the bytes of
            // "41", 0x34 0x31.
            byte[] b = Str2AscArr(s);
            byte[] bHex = Hex2Hexbin(b, b.Length);
            return bHex;
        }

        public static string AscArr2Str(byte[] b)
        {
            return System.Text.Encoding.Unicode.GetString(System.Text.Encoding.Convert(System.Text.Encoding.ASCII, System.Text.Encoding.Unicode, b));
        }

        public static bool IsNum(string value)
        {
            // Needs at least one digit and nothing else, so no sign, dot or spaces; in .NET, \d
            // also matches non-Latin Unicode decimal digits.
            return System.Text.RegularExpressions.Regex.IsMatch(value, @"^\d+$");
        }

        /// <summary>
        /// 是否整数+浮点数
        /// </summary>
        /// <param name="value">待验证的字符串</param>
        /// <returns>True/False</returns>
        public static bool IsNumeric(string value)
        {
            // Every part of the pattern is optional, so besides "12", "-3.5" and ".5" it also
            // accepts "", "+" and ".".
            return System.Text.RegularExpressions.Regex.IsMatch(value, @"^[+-]?\d*[.]?\d*$");
        }

        /// <summary>
        /// 是不是正浮点数
        /// </summary>
        /// <param name="value">待验证的字符串</param>
        /// <returns>True/False</returns>
        public static bool IsActNumeric(string value)
        {
            // Digits with an optional fraction that must have digits after the dot: "3" and "3.14"
            // match, while "-3", ".5" and "3." do not.
            return System.Text.RegularExpressions.Regex.IsMatch(value, @"^\d+(\.\d+)?$");
        }

        public static byte[] Hex2ByteArr(string newString)
        {
            // Reads consecutive pairs of hex digits, and a trailing odd character is ignored;
            // spaces are not removed here, so a space or non-hex character makes Convert.ToByte
            // throw.
            int byteLen = newString.Length / 2;
            byte[] returnBytes = new byte[byteLen];
            for (int i = 0; i < byteLen; i++)
            {
                returnBytes[i] = Convert.ToByte(newString.Substring(i * 2, 2), 16);
            }
            return returnBytes;
        }

        public static byte[] Str2HexByte(string hexString)
        {
            // Spaces are stripped first, so "12 34" gives {0x12, 0x34}.
            hexString = hexString.Replace(" ", "");
            // An odd last digit stands alone: "123" gives {0x12, 0x03}.
            if ((hexString.Length % 2) != 0)
                hexString = hexString.Insert(hexString.Length - 1, "0");

            byte[] returnBytes = new byte[hexString.Length / 2];
            for (int i = 0; i < returnBytes.Length; i++)
                returnBytes[i] = Convert.ToByte(hexString.Substring(i * 2, 2), 16);
            return returnBytes;
        }

        public static void CpyCStringToByte(string fromStr, ref byte[] todata, int nStartIndex, int datalen, byte nFillData = 0xAA)
        {
            // An empty string returns before the fill, leaving todata untouched.
            if (fromStr.Length < 1)
                return;
            int i = 0;
            int k = 0;
            // Fills datalen bytes from nStartIndex with nFillData first, so positions the string
            // does not reach keep the fill value.
            for (i = 0; i < datalen; i++)
                todata[nStartIndex + i] = nFillData;
            byte[] bBytes = Str2HexByte(fromStr);

            // Writes the parsed bytes in reverse, with the last one used at nStartIndex: "12" into
            // four bytes gives {0x12, 0xAA, 0xAA, 0xAA}, and "123456" into two bytes keeps only
            // the first two parsed bytes, giving {0x34, 0x12}.
            for (i = Math.Min(datalen - 1, bBytes.Length - 1); i >= 0; i--)
            {
                todata[nStartIndex + k] = bBytes[i];
                k++;
            }
        }

        /// <summary>
        /// 将字符串转到byte数组中,起始位置0
        /// </summary>
        /// <param name="fromStr"></param>
        /// <param name="todata"></param>
        /// <param name="nPos"></param>
        public static void CpyCStringToByte(string fromStr, ref byte[] todata, ref int nPos)
        {
            // Writes from the current nPos and leaves it just past the last byte written.
            CpyCStringToByte(fromStr,ref todata,0,ref nPos);
        }

        public static void CpyCStringToByte(string fromStr, ref byte[] todata, int nStartIndex, ref int nPos)
        {
            // Same reversed order as the fixed-length overload, but with no fill and no length
            // limit: every parsed byte is written from nPos, which advances by their count so
            // consecutive calls append, and todata must have room.
            byte[] bBytes = Str2HexByte(fromStr);
            for (int i = bBytes.Length - 1; i >= 0; i--)
            {
                todata[nPos] = bBytes[i];
                nPos++;
            }
        }

        public static string HexAscArr2Str(byte[] buffer)
        {

            // Each byte becomes two hex characters before decoding as ASCII, so {0x1A, 0x05}
            // yields "1A05".
            byte[] bAscii = Hex2Hexbin(buffer, buffer.Length);
            string str = AscArr2Str(bAscii);
            return str;
        }

        public static string GetStrFromHex(byte bHex)
        {
            string strR = "";
            // Each nibble is formatted on its own, so a leading zero is kept: 0x0F gives "0F".
            strR = (bHex >> 4).ToString("X");
            strR += ((bHex & 0x0f)).ToString("X");
            return strR;
        }

        public static string GetASCIIFromBytes(byte[] bData, int len)
        {
            string strASCII = "";
            // Reads from index len - 1 back to 0 and skips bytes equal to 0xAA, turning each
            // remaining byte straight into a char; {0x42, 0x41, 0xAA} with len 3 gives "AB".
            for (int i = len - 1; i >= 0; i--)
            {
                if (bData[i] == 0xAA)
                    continue;
                strASCII += (char)bData[i];
            }
            return strASCII;
        }

        /// <summary>
        /// 获取int16的低字节
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static byte LowInt16(Int32 data)
        {
            // BitConverter.GetBytes follows the machine's byte order, so index 0 is the lowest
            // byte only on little-endian hosts.
            byte[] byteArray = BitConverter.GetBytes(data);
            return byteArray[0];
        }

        /// <summary>
        /// 获取int16的高字节
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static byte HighInt16(Int32 data)
        {
            // Likewise, index 1 holds bits 8-15 only on little-endian hosts.
            byte[] byteArray = BitConverter.GetBytes(data);
            return byteArray[1];
        }

        //字符转为单字节
        public static byte GetByteFromString(string pChar)
        {
            // Reads at most the first two characters as hex digits of either case, and a non-hex
            // character counts as 0: "A5" gives 0xA5, "7" gives 0x07, "G1" gives 0x01, and an
            // empty string gives 0.
            byte Byte1 = 0;
            if (pChar.Length > 0)
            {
                if ((pChar[0] >= '0') && (pChar[0] <= '9'))
                    Byte1 = (byte)(pChar[0] - '0');
                else if ((pChar[0] >= 'A') && (pChar[0] <= 'F'))
                    Byte1 = (byte)((pChar[0] - 'A') + 10);
                else if ((pChar[0] >= 'a') && (pChar[0] <= 'f'))
                    Byte1 = (byte)((pChar[0] - 'a') + 10);
                else
                    Byte1 = 0;
            }
            if (pChar.Length > 1)
            {
                if ((pChar[1] >= '0') && (pChar[1] <= '9'))
                    Byte1 = (byte)((Byte1 * 0x10) + (pChar[1] - '0'));
                else if ((pChar[1] >= 'A') && (pChar[1] <= 'F'))
                    Byte1 = (byte)((Byte1 * 0x10) + (pChar[1] - 'A') + 10);
                else if ((pChar[1] >= 'a') && (pChar[1] <= 'f'))
                    Byte1 = (byte)((Byte1 * 0x10) + (pChar[1] - 'a') + 10);
                else
                    Byte1 = (byte)(Byte1 * 0x10);
            }
            return Byte1;
        }

        /// <summary>
        /// 将字符串转换为IP地址，转换完成返回true，失败返回慌false
        /// </summary>
        /// <param name="strIP">地址字符串</param>
        /// <param name="IP0"></param>
        /// <param name="IP1"></param>
        /// <param name="IP2"></param>
        /// <param name="IP3"></param>
        /// <returns>转换成功返回true，失败返回false</returns>
        public static bool GetIPFromString(string strIP, ref byte IP0, ref byte IP1, ref byte IP2, ref byte IP3)
        {
            string TemIpAdd = strIP;
            // Spaces are removed, and any character other than a digit or a dot rejects the string
            // before it is split.
            TemIpAdd = TemIpAdd.Replace(" ", "");
            for (int i = 0; i < TemIpAdd.Length; i++)
            {
                if (TemIpAdd[i] == '.')
                    continue;
                if ((TemIpAdd[i] >= '0' && TemIpAdd[i] <= '9'))
                    continue;
                return false;
            }

            TemIpAdd = TemIpAdd.Trim();
            string[] bIpAddress = TemIpAdd.Split('.');
            // Exactly four dot-separated parts are needed; an empty part, as in "1..2.3", makes
            // Convert.ToInt32 throw, which is caught below.
            if (bIpAddress.Length != 4)
                return false;
            int ip0 = 0;
            int ip1 = 0;
            int ip2 = 0;
            int ip3 = 0;

            try
            {
                ip0 = System.Convert.ToInt32(bIpAddress[0]);
                ip1 = System.Convert.ToInt32(bIpAddress[1]);
                ip2 = System.Convert.ToInt32(bIpAddress[2]);
                ip3 = System.Convert.ToInt32(bIpAddress[3]);
            }
            catch (Exception)
            {

                // Any conversion failure, including a part too large for an int, returns false.
                return false;
            }

            // Values over 255 are rejected; the ref outputs are assigned only on success, so on
            // false they keep what the caller passed.
            if (ip0 > 255 || ip1 > 255 || ip2 > 255 || ip3 > 255)
                return false;
            IP0 = System.Convert.ToByte(ip0);
            IP1 = System.Convert.ToByte(ip1);
            IP2 = System.Convert.ToByte(ip2);
            IP3 = System.Convert.ToByte(ip3);
            return true;
        }

        #region 组织协议
        /// <summary>
        /// 组织内部协议-透传命令-从数据中心到RTU
        /// </summary>
        /// <returns></returns>
        public static int MakeFrameTranServerCmdToRtu(ref byte[] pData, byte[] pSendData, int iDataLen, int nServerType, int nServerNo, int nTreatyType, int nRtuCode)
        {
            // Layout: 0x69, 8, protocol, source low/high, target low/high, command 0x69 0x75,
            // length low/high, iDataLen payload bytes, checksum, 0x17; the frame is iDataLen + 13
            // bytes, which pData must hold.
            int Position = 0;
            int i = 0;
            pData[Position] = 0x69;                           //起始位0X69
            Position++;

            pData[Position] = 8;                                //源地址类型为网络服务器
            Position++;

            pData[Position] = (byte)nTreatyType;                //协议类型：对RTU为内部协议
            Position++;

            // A negative nRtuCode zeroes both addresses; otherwise the source is fixed at 0x0014
            // and the target is the low 16 bits of nRtuCode.
            if (nRtuCode < 0)
            {
                pData[Position] = 0x00;                            //源地址，低字节
                Position++;
                pData[Position] = 0x00;                            //源地址，高字节  
                Position++;
                pData[Position] = 0x00;                            //命令目标地址，低字节  
                Position++;
                pData[Position] = 0x00;                            //命令目标地址，高字节
                Position++;
            }
            else
            {
                pData[Position] = 0x14;                           //源地址，低字节
                Position++;
                pData[Position] = 0x00;                           //源地址，高字节  
                Position++;
                pData[Position] = (byte)nRtuCode;                //命令目标地址，低字节  
                Position++;
                pData[Position] = (byte)(nRtuCode >> 8);        //命令目标地址，高字节
                Position++;
            }

            pData[Position] = 0x69;                            //命令类型，透传命令
            Position++;
            pData[Position] = 0x75;                            //命令类型，透传命令
            Position++;
            // The length is little-endian, e.g. 300 is written as 0x2C, 0x01.
            pData[Position] = (byte)iDataLen;              //数据域长度，低字节
            Position++;
            pData[Position] = (byte)(iDataLen >> 8);      //高字节
            Position++;
            for (i = 0; i < iDataLen; i++)
            {
                pData[Position + i] = pSendData[i];
            }
            Position += iDataLen;
            // The checksum is the modulo-256 sum of every byte from the start byte through the
            // last payload byte.
            pData[Position] = CheckSum(pData, Position);       //和校验
            Position++;
            pData[Position] = 0x17;                            //终止字符
            Position++;
            // ExplainFrameFromServer reads this layout: the length at indices 9-10, the RTU ID at
            // 5-6 and the data from index 11.
            return Position;
        }

        /// <summary>
        /// 透传RTU数据帧，将数据中心转发给RTU的数据转换成RTU透传信息帧（组织内部协议命令）
        /// </summary>
        /// <param name="pData">传出，转换后的RTU透传信息帧的字节数组</param>
        /// <param name="pSendData"></param>
        /// <param name="iDataLen"></param>
        /// <param name="bToRtu"></param>
        /// <param name="nTreatyType"></param>
        /// <param name="nRtuCode"></param>
        /// <returns>RTU透传信息帧长度</returns>
        public static int MakeTranRtuMsgFrame(ref byte[] pData, byte[] pSendData, int iDataLen, bool bToRtu, int nTreatyType, int nRtuCode)
        {
            // Same layout as MakeFrameTranServerCmdToRtu except for a source of 0x0001 when
            // nRtuCode is non-negative, command bytes 0x69 0xE5 and a direction byte before the
            // payload; the frame is iDataLen + 14 bytes.
            int Position = 0;
            int i = 0;

            pData[Position] = 0x69;                           //起始位0X69
            Position++;

            pData[Position] = 8;                                //源地址类型为网络服务器
            Position++;

            pData[Position] = (byte)nTreatyType;                //协议类型：对RTU为内部协议
            Position++;

            if (nRtuCode < 0)
            {
                pData[Position] = 0x00;                            //源地址，低字节
                Position++;
                pData[Position] = 0x00;                            //源地址，高字节  
                Position++;
                pData[Position] = 0x00;                            //命令目标地址，低字节  
                Position++;
                pData[Position] = 0x00;                            //命令目标地址，高字节
                Position++;
            }
            else
            {
                pData[Position] = 0x01;                           //源地址，低字节
                Position++;
                pData[Position] = 0x00;                           //源地址，高字节  
                Position++;
                pData[Position] = (byte)nRtuCode;                //命令目标地址，低字节  
                Position++;
                pData[Position] = (byte)(nRtuCode >> 8);        //命令目标地址，高字节
                Position++;
            }

            pData[Position] = 0x69;                            //命令类型，RTU透传信息帧
            Position++;
            pData[Position] = 0xE5;                            //命令类型，RTU透传信息帧
            Position++;
            // The length field also counts the direction byte, so 5 payload bytes are announced as
            // 6.
            int DataLen = iDataLen + 1;                        //方向标志位+透传数据
            pData[Position] = (byte)DataLen;              //数据域长度，低字节
            Position++;
            pData[Position] = (byte)(DataLen >> 8);           //高字节
            Position++;

            // 0x01 marks data toward the RTU, and 0x02 the other direction.
            if (bToRtu)          //数据传输方向
                pData[Position] = 0x01;
            else                 //数据传输方向
                pData[Position] = 0x02;
            Position++;
            for (i = 0; i < iDataLen; i++)
            {
                pData[Position] = pSendData[i];
                Position++;
            }
            // The checksum covers the direction byte and everything before it.
            pData[Position] = CheckSum(pData, Position);       //和校验
            Position++;
            pData[Position] = 0x17;                            //终止字符
            Position++;


            return Position;
        }
        #endregion

        #region 解析短信长短信
        /// <summary>
        /// 此方法用于解析数据中心报文，解析报文并给外部变量赋值
        /// </summary>
        /// <param name="RecBuf">接收到的buf</param>
        /// <param name="nRecLen">接收到的数据长度</param>
        /// <param name="nObjType">返回的对象类型 0x01为线路 0x02为变压器 0x03为开闭所</param>
        /// <param name="nObjID">返回的对象编号</param>
        /// <param name="nOptType">返回的操作类型</param>
        /// <param name="DataBuf">返回的数据缓存</param>
        /// <param name="nDatalen">返回的数据长度</param>
        /// <returns>成功返回true 失败返回false</returns>
        public static bool ExplainCommandDataFromServer(byte[] RecBuf, int nRecLen, ref int nObjType, ref int nObjID, ref int nOptType,
            ref byte[] DataBuf, ref int nDatalen)
        {
            int datalen;
            // Frame: FE FC 91, object type, object ID high/low, operation type, length high/low,
            // payload, 0x0D; it is at least 10 bytes even with no payload.
            if (nRecLen < 10)
                return false;       //接收到的数据长度小于10 错误
            if (RecBuf[0] != 0xFE || RecBuf[1] != 0xFC)
                return false;       //和数据中心通讯的头 不为FE FC 无效
            if (RecBuf[2] != 0x91)
                return false;       //功能码错误
            if (nRecLen > RecBuf.Length)
                return false;
            // Unlike the 0x69 frames, the length and object ID here are big-endian: bytes 0x01,
            // 0x2C mean 300.
            datalen = RecBuf[7] * 256 + RecBuf[8];  //数据长度
            if (10 + datalen > nRecLen)
                return false;       //数据长度超出接收长度
            // DataBuf comes from the caller and must already hold datalen bytes; it is not
            // reallocated.
            if (datalen > 0 && (DataBuf == null || DataBuf.Length < datalen))
                return false;
            // The end byte sits right after the payload at 9 + datalen, and the length check above
            // keeps this index inside nRecLen.
            if (RecBuf[9 + datalen] != 0x0d)            //终止符 判断接收是否通讯完整
                return false;
            // The ref outputs are written only after every check has passed.
            nObjType = RecBuf[3];                               //对象类型
            nObjID = RecBuf[4] * 256 + RecBuf[5];               //对象ID
            nOptType = RecBuf[6];                               //操作类型
            for (int i = 0; i < datalen; i++)           //拷贝数据
            {
                DataBuf[i] = RecBuf[9 + i];
            }
            nDatalen = datalen;                         //返回数据长度
            return true;                                //成功返回true
        }

        //解析网络服务器来信数据 通过透传命令**********
        public static int ExplainFrameFromServer(ref byte[] pOutData, ref int nRtuID, byte[] pRecData, int nRecDataLen)
        {
            // 13 bytes is the size of a frame with an empty payload as built by
            // MakeFrameTranServerCmdToRtu.
            if (nRecDataLen < 13)
                return 0;
            if (nRecDataLen > pRecData.Length)
                return 0;

            int Position = 0;
            int i = 0;
            int nDataLength = 0;

            if (pRecData[Position] != 0x69)
                return 0;

            // Only the start byte and the first command byte at index 7 are compared.
            if (0x69 != pRecData[Position + 7])
                return 0;

            nDataLength = pRecData[Position + 10] * 256 + pRecData[Position + 9]; //数据域数据长度,低字节+高字节*256

            // The length is little-endian at indices 9-10, and the end byte is expected at 12 +
            // length, so the frame must be at least length + 13 bytes.
            if (nDataLength + 13 > nRecDataLen)
                return 0;
            if (nDataLength > 0 && (pOutData == null || pOutData.Length < nDataLength))
                return 0;
            if (0x17 != pRecData[Position + nDataLength + 12]) //终止字符
                return 0;

            // The RTU ID is the little-endian target address at indices 5-6.
            nRtuID = pRecData[Position + 6] * 256 + pRecData[Position + 5];     //返回RTUID

            for (i = 0; i < nDataLength; i++)           //返回数据
            {
                pOutData[i] = pRecData[11 + i];
            }
            // A rejected frame returns 0, which is also what a valid frame with an empty payload
            // returns.
            return nDataLength;                         //返回数据长度
        }
        #endregion

        #region 组帧********************************

        /// <summary>
        /// 组织命令查询。
        /// 数据域中装的时发送给RTU的命令,此方法用于将命令组织成报文
        /// </summary>
        /// <param name="OutBuf">返回数组</param>
        /// <param name="nObjType">对象类型 0x01为线路 0x02为 0x03为开闭所</param>
        /// <param name="nObjID">对象类型为线路 nobjID为线路ID(1字节)</param>
        /// <param name="nOptType">操作类型</param>
        /// <param name="nDetailType">线路的分报文类型</param>
        /// <param name="FUN">查询命令0x11、设置命令0x12和良好的控制和0x13</param>
        /// <param name="DataBuf"></param>
        /// <param name="nDatalen"></param>
        /// <returns></returns>
        public static int DHMakeCommandFrame(ref byte[] OutBuf, int nObjType, int nObjID, int nOptType, int nDetailType, byte FUN,
            byte[] DataBuf, int nDatalen)
        {
            // Layout: FE FC, FUN, object type, two ID bytes, operation type, two length bytes,
            // detail type, payload, 0x0D; the frame is nDatalen + 11 bytes.
            int Position = 0;
            OutBuf[Position] = 0xfe;                    //头两个字节 fefc
            Position++;
            OutBuf[Position] = 0xfc;
            Position++;

            OutBuf[Position] = FUN;                   //查询命令0x11、设置命令0x12和良好的控制和0x13
            Position++;
            OutBuf[Position] = (byte)(nObjType);      //操作对象类型           
            Position++;
            // The ID is split into base-100 digits, not bytes: ID 1234 gives 12 then 34.
            OutBuf[Position] = (byte)(nObjID / 100);  //操作对象ID 高字节
            Position++;
            OutBuf[Position] = (byte)(nObjID % 100);  //操作对象ID 低字节
            Position++;
            OutBuf[Position] = (byte)(nOptType);      //操作类型
            Position++;

            // The length counts the detail-type byte and is split by 100 the same way, so 5
            // payload bytes give 0 then 6.
            int Datalen = nDatalen + 1;
            OutBuf[Position] = (byte)(Datalen / 100);    //数据长度  9HU
            Position++;
            OutBuf[Position] = (byte)(Datalen % 100);    //数据长度10LU
            Position++;
            OutBuf[Position] = (byte)nDetailType;            //线路的分报文类型
            Position++;
            for (int i = 0; i < nDatalen; i++)//填入数据域
            {
                OutBuf[Position] = DataBuf[i];
                Position++;
            }

            OutBuf[Position] = 0x0D;               //报文结尾
            Position++;
            return Position;
        }
        #endregion
        #endregion

        /// 
        /// 整数转为BCD
        /// 
        public static Byte GetBCDFromByte(Byte value)
        {
            // Only the last two decimal digits are encoded: 45 gives 0x45 and 123 gives 0x23.
            return Convert.ToByte(((value / 10) % 10 << 4) | value % 10);
        }

        /// 
        /// BCD转为整数
        /// 
        public static Byte GetByteFromBCD(Byte value)
        {
            // A nibble above 9 returns 0, the same result as a valid 0x00; otherwise 0x45 gives
            // 45.
            if ((value & 0x0F) > 9 || value > 0x99)
                return 0;
            return Convert.ToByte(((value & 0xF0) >> 4) * 10 + (value & 0x0F));
        }
    }
}
