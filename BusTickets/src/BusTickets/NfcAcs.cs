/*
 * Reads and writes a contactless ticket card through either a USB reader (pReader 1) or a
 * Bluetooth reader (pReader 2), using PC/SC-style APDUs that end in status 90 00 on success.
 * ReadCard opens the first sectors with a key derived from CIF0, reads the card number text,
 * derives the card's own key from it, then gathers the data blocks into ReadBuff and calls
 * ParseBuf. ParseBuf fills holder fields and one or two "images", each a validity period with a
 * trip counter and a route list. DateValidate picks an image into IIVal, and TraseuValidate,
 * NrCalatorii and WriteCard then work on that image. WriteCard decrements the counter in ReadBuff
 * and writes back only the changed blocks. Much of this state is static, so it is shared by every
 * instance.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Globalization;

using Android.App;
using Android.Views;
using Android.Widget;
using Android.OS;
using Android.Util;
using Android.Graphics;
using Android.Hardware.Usb;
using Com.Ralnono.Smartcard;
using Com.Ralnono.Bluetooth;
using Android.Content;

namespace BusTickets
{
    /// <summary>
    /// Parsed card data lives partly in static fields and partly in instance fields (Trasee1/2,
    /// AllTrasee1/2, Text, IdCard), so the static values seen through any instance are those of the
    /// last ParseBuf call.
    /// </summary>
    public class NfcAcs
    {
        /// <summary>
        /// Number text used to derive the key for the first read pass, before the card's own number
        /// (CardCIF) is known.
        /// </summary>
        string CIF0 = "00000000";

        /// <summary>
        /// Puncte acces
        /// </summary>
        public Reader rdUsb;
        /// <summary>
        /// Set by CreateReaderBlue. When it is non-null, BlueTransmit polls ApduRes for the reply
        /// to each command.
        /// </summary>
        public BluetoothReader rdBlue;
        /// <summary>
        /// Receives Bluetooth replies asynchronously. BlueTransmit clears its Ready flag before
        /// sending and then waits for it.
        /// </summary>
        OnResponseApduAvailableListener ApduRes;

        /// <summary>
        /// Reader selector last passed to ReadCard: 1 for USB, 2 for Bluetooth.
        /// </summary>
        public int CurReader;
        /// <summary>
        /// Text din card
        /// </summary>
        public static byte[] ReadBuff;
        /// <summary>
        /// Text after the first ';' of blocks 1–2. It is the input to GetKeyFromCIF for the key
        /// that opens the data sectors, and WriteCard derives the same key from it again.
        /// </summary>
        public static string CardCIF;
        public string Text;

        /// <summary>
        /// Informatii
        /// </summary>
        public bool Anulat;
        /// <summary>
        /// Built in ParseBuf from bytes 2..5 of ReadBuff, low byte first. It is -1 when parsing
        /// failed before that point.
        /// </summary>
        public int IdCard;
        public static string Nume;
        public static string Prenume;
        public static string CI;
        public static string CNP;
        public static object DataNasterii;
        public static object IdTipLeg;
        public static string Gratuitate;
        /// <summary>
        /// Offset in ReadBuff of the byte that gives the image count. The value 0 means nothing has
        /// been parsed, and ImageCount then reports 0.
        /// </summary>
        static int IndexImgCount;

        /// <summary>
        /// Set only by DateValidate. NrCalatorii, WriteCard, CurrTrasList, TraseuValidate,
        /// ValidSambDum and ValidCursScol all branch on it.
        /// </summary>
        public static int IIVal; // 0=nedef, 1=Img1, 2=Img2

        /// <summary>
        /// Main validity period of image 1, parsed from yyyyMMdd text, so both bounds are at
        /// midnight.
        /// </summary>
        public static DateTime DeLa11, PanaLa11;
        public static string NrZileText1;
        public static bool SaDu1, CuSc1;
        /// <summary>
        /// Optional second period of image 1. It is null when either bound text is empty, and
        /// DateValidate skips it in that case.
        /// </summary>
        public static object DeLa12, PanaLa12;
        /// <summary>
        /// NrCal1 is the trip counter of image 1, or -1 when the stored bytes are FF FF.
        /// IndexNrCal1 is the absolute offset in ReadBuff of its two bytes, low byte first.
        /// </summary>
        public static int NrCal1, IndexNrCal1;
        public static object Valoare1, TVA1;
        public bool AllTrasee1;
        /// <summary>
        /// Per-day limit for each route of image 1, from the fourth ':' part of the day field. The
        /// value 0 turns off per-route day tracking.
        /// </summary>
        public static byte CalZi1;
        /// <summary>
        /// Absolute offset in ReadBuff where image 1 starts. Each Traseu.CalZiIndex of image 1 is
        /// relative to this offset.
        /// </summary>
        public static int IndexBuff1;

        /// <summary>
        /// Image 2 counterparts of the image 1 fields above. They are filled only when the card
        /// holds two images.
        /// </summary>
        public static DateTime DeLa21, PanaLa21;
        public static string NrZileText2;
        public static bool SaDu2, CuSc2;
        public static object DeLa22, PanaLa22;
        public static int NrCal2, IndexNrCal2;
        public static object Valoare2, TVA2;
        public bool AllTrasee2;
        public static byte CalZi2;
        public static int IndexBuff2;

        /// <summary>
        /// True while ReadCard runs. Both the error exit (ReadCardRet) and the normal end clear it.
        /// </summary>
        public bool ReadCardBusy;
        /// <summary>
        /// Empty after a successful ParseBuf. Otherwise it holds the exception message or a
        /// corrupt-data message.
        /// </summary>
        public string ParseError;

        public static string IntervalText;

        /// <summary>
        /// Route lists of each image. They stay empty when the image allows all routes
        /// (AllTrasee1/2).
        /// </summary>
        public List<Traseu> Trasee1 = new List<Traseu>();
        public List<Traseu> Trasee2 = new List<Traseu>();
                
        /// <summary>
        /// One route entry of an image. CalZi and CalZiNr are the stored day byte and the trips
        /// left on that day. CalZiIndex is their offset relative to the image start, or -1 when the
        /// image has no per-day limit.
        /// </summary>
        public class Traseu
        {
            public int Id;
            public string CardPlec;
            public string CardSos;
            public string Tarif = "";
            public byte CalZi;
            public byte CalZiNr;
            public int CalZiIndex = -1;
        }

        /// <summary>
        /// Returns "" when the reader opened, else the exception message. UsbClose runs first, so
        /// rdUsb is null after a failure.
        /// </summary>
        public string CreateReaderUsb(UsbManager p0, UsbDevice p1)
        {
            Reader rd = null;
            string serr = "";
            try
            {
                UsbClose();
                rd = new Reader(p0);
                rd.Open(p1);
                rdUsb = rd;
            }
            catch (Exception e)
            {
                serr = e.Message;
            }
            return serr;
        }

        /// <summary>
        /// Passing null also drops the listener. BlueTransmit needs both rdBlue and ApduRes, so it
        /// can be used only after a non-null reader was given here.
        /// </summary>
        public void CreateReaderBlue(BluetoothReader p0)
        {
            rdBlue = p0;
            if (p0 != null)
            {
                ApduRes = new OnResponseApduAvailableListener();
                rdBlue.SetOnResponseApduAvailableListener(ApduRes);
            }
            else
                ApduRes = null;
        }

        public bool UsbIsOpened
        {
            get { return rdUsb != null && rdUsb.IsOpened; }
        }

        public void UsbClose()
        {
            if (rdUsb != null)
            {
                if (rdUsb.IsOpened) rdUsb.Close();
                rdUsb = null;
            }
        }

        /// <summary>
        /// Requires an open USB reader. It calls straight into rdUsb with no null check.
        /// </summary>
        public void SetOnStateChangeListener(MainActivity a)
        {
            rdUsb.SetOnStateChangeListener(new CardStateChange(a));
        }

        /// <summary>
        /// With no USB reader this reports the card as absent rather than failing.
        /// </summary>
        public int GetState(int slotNum)
        {
            if (rdUsb != null)
                return rdUsb.GetState(slotNum);
            else
                return Reader.CardAbsent;
        }
                
        /// <summary>
        /// Builds a 6-byte key. The number is split into 4 bytes, low first, and k = 0xB037 minus
        /// their sum. Bytes 0–1 are k's low and high bytes XOR 0xA6. Bytes 2–5 are the number bytes
        /// XOR the pattern {lo,hi,lo,hi} of k, where a zero is replaced by 0xFF. Example 258: bytes
        /// 02 01 00 00, sum 3, k=0xB034, key 92 16 36 B1 34 B0.
        /// </summary>
        private byte[] GetKeyFromCIF(string pCUI)
        {
            long i;
            // Text that is not a number throws here, and so does a value beyond the Int64 range.
            // When the value exceeds 32 bits, the last digit is dropped and the rest is parsed as
            // UInt32, which throws OverflowException if it is still too big.
            long iCUI = System.Convert.ToInt64(pCUI);
            if (iCUI > 0xffFFffFF)
                iCUI = Convert.ToUInt32(pCUI.Substring(0, pCUI.Length - 1));
            if (iCUI > 0xffFFffFF)
                throw new Exception("CUI " + pCUI + ": lungime prea mare");
            byte[] arr = new byte[4];
            byte[] res = new byte[6];
            for (i = 0; iCUI > 0; i++)
            {
                byte rest = (byte)(iCUI % 256);
                arr[i] = rest;
                iCUI = (iCUI - rest) / 256;
            }
            int k = 0;
            for (i = 0; i < arr.Length; i++)
                k += arr[i];
            // The byte sum is at most 1020, so k stays positive and fits into two bytes.
            k = 0xB037 - k;
            res[0] = (byte)(k % 256);
            res[1] = (byte)((k - res[0]) / 256);
            byte x0 = res[0];
            if (x0 == 0) x0 = 0xFF;
            byte x1 = res[1];
            if (x1 == 0) x1 = 0xFF;
            byte[] t = { x0, x1, x0, x1 };
            res[0] = (byte)(res[0] ^ 0xa6);
            res[1] = (byte)(res[1] ^ 0xa6);
            for (i = 0; i <= 3; i++)
                res[2 + i] = (byte)(arr[i] ^ t[i]);

            return res;
        }

        /// <summary>
        /// Returns "" on success or an error message. When pDecNrCal is false nothing is written.
        /// Otherwise the counter of the image chosen by IIVal is decremented in ReadBuff, and so is
        /// the per-day route count when pIdTras matches, and only the blocks holding those bytes
        /// are written back.
        /// </summary>
        public async Task<string> WriteCard(int pReader, bool pLoadKey, bool pDecNrCal, int pIdTras, byte pzi)
        {
            NrTrans = 0;
            int ic = 0, ic2 = -1;
            bool bd = false;
            bool bau = true;
            string smsgerr;

            if (ReadBuff == null) return "Card lipsa";

            // The data sectors need the key derived from CardCIF. The caller can skip this when
            // that key is still loaded in reader slot 0 from ReadCard.
            if (pLoadKey)
            {
                byte[] bKeyc = GetKeyFromCIF(CardCIF);
                smsgerr = await LoadKey(pReader, bKeyc, 0);
                if (smsgerr.Length > 0) return smsgerr;
            }

            byte[] retbuf = new byte[16];
            Int32 nc = NrCalatorii();
            if (pDecNrCal)
            {
                bd = true;

                // The counter is stored low byte first: 5 becomes 4, written as 04 00, and 300
                // becomes 299, written as 2B 01. The unlimited marker -1 is not decremented:
                // (byte)(-1 % 256) and (byte)((-1-255)/256) both give 0xFF, so FF FF is written
                // back unchanged.
                if (nc > 0) nc--;
                retbuf[0] = (byte)(nc % 256);
                retbuf[1] = (byte)((nc - retbuf[0]) / 256);
                if (IIVal == 1)
                    ic = IndexNrCal1;
                else
                    ic = IndexNrCal2;
                System.Array.Copy(retbuf, 0, ReadBuff, ic, 2);

                // Per-route day counts are touched only for counted cards; with nc at -1 this
                // block is skipped.
                if (nc >= 0)
                {
                    int i;
                    if (IIVal == 1 && CalZi1 > 0)
                    {
                        for (i = 0; i < Trasee1.Count; i++)
                            if (Trasee1[i].Id == pIdTras)
                            {
                                // Same day as stored: one more trip is used, without going below
                                // 0. A new day: the count restarts at CalZi-1, because this trip
                                // already takes one. Example: with CalZi1 of 2, the first trip of
                                // a day stores 1 and the second stores 0.
                                if (Trasee1[i].CalZi == pzi)
                                {
                                    if (Trasee1[i].CalZiNr > 0) Trasee1[i].CalZiNr--;
                                }
                                else
                                    Trasee1[i].CalZiNr = (byte)(CalZi1 - 1);
                                Trasee1[i].CalZi = pzi;
                                // CalZiIndex is relative to the image, so the image start offset
                                // turns it into a ReadBuff offset.
                                ic2 = IndexBuff1 + Trasee1[i].CalZiIndex;
                                ReadBuff[ic2] = pzi;
                                ReadBuff[ic2 + 1] = Trasee1[i].CalZiNr;
                                break;
                            }
                    }
                    else
                        if (IIVal == 2 && CalZi2 > 0)
                    {
                        for (i = 0; i < Trasee2.Count; i++)
                            if (Trasee2[i].Id == pIdTras)
                            {
                                if (Trasee2[i].CalZi == pzi)
                                {
                                    if (Trasee2[i].CalZiNr > 0) Trasee2[i].CalZiNr--;
                                }
                                else
                                    Trasee2[i].CalZiNr = (byte)(CalZi2 - 1);
                                Trasee2[i].CalZi = pzi;
                                ic2 = IndexBuff2 + Trasee2[i].CalZiIndex;
                                ReadBuff[ic2] = pzi;
                                ReadBuff[ic2 + 1] = Trasee2[i].CalZiNr;
                                break;
                            }
                    }
                }
            }
            else
            {
                return "";
            }
            // ReadBuff maps onto card blocks from block 4, 16 bytes each, skipping every sector
            // trailer. Offsets 0, 16 and 32 go to blocks 4, 5 and 6, and offset 48 goes to block
            // 8.
            Int32 n = ReadBuff.Length;
            int i1 = 0, i2;
            byte rbn = 4;
            smsgerr = "";
            while (i1 < n)
            {
                if (i1 + 16 <= n) i2 = 16; else i2 = n - i1;

                smsgerr = "";
                bool BSecondWrite = false;
                if (bd)
                {
                    // A block is written when it holds either byte of the counter at ic. The ic+1
                    // test covers a counter whose second byte starts the block.
                    if ((ic + 1 >= i1) && (ic < i1 + i2))
                    {
                        Array.Copy(ReadBuff, i1, retbuf, 0, i2);
                        // bau asks for authentication only on the first write in each sector,
                        // because one authentication opens the whole sector for the following
                        // commands.
                        smsgerr = await WriteBlock(pReader, rbn, retbuf, i2, bau);
                        BSecondWrite = true;
                        bau = false;
                    }
                    // The day bytes are written separately only when they fall in a block not
                    // already written for the counter.
                    if (ic2 > -1 && !BSecondWrite)
                    {
                        if ((ic2 + 1 >= i1) && (ic2 < i1 + i2))
                        {
                            Array.Copy(ReadBuff, i1, retbuf, 0, i2);
                            smsgerr = await WriteBlock(pReader, rbn, retbuf, i2, bau);
                            bau = false;
                        }
                    }
                }
                else
                {
                    Array.Copy(ReadBuff, i1, retbuf, 0, i2);
                    smsgerr = await WriteBlock(pReader, rbn, retbuf, i2, ((rbn % 4) == 0));
                }
                if (smsgerr.Length > 0) break;
                rbn++;
                // When the next block number is a sector trailer (7, 11, …), it is skipped and the
                // following write must authenticate again.
                if (((rbn + 1) % 4) == 0)
                {
                    rbn++;
                    bau = true;
                }
                i1 += i2;
            }
            // The in-memory counter follows the card only when every block write succeeded.
            if (smsgerr.Length == 0)
            {
                if (IIVal == 1)
                    NrCal1 = nc;
                else
                    NrCal2 = nc;
            }
            return smsgerr;
        }

        /// <summary>
        /// Reports progress as a fraction from 0 to 1. The 2 ms delay lets the UI redraw between
        /// blocks.
        /// </summary>
        private async System.Threading.Tasks.Task ReadCardSendProcent(ReadCardProgress hnd, double p)
        {
            if (hnd != null)
            {
                hnd.ProgressValue(p);
                await System.Threading.Tasks.Task.Delay(2);
            }
        }

        /// <summary>
        /// Common exit for failed reads: it clears the busy flag and stops the progress display
        /// before returning the code.
        /// </summary>
        private int ReadCardRet(int ierr, ReadCardProgress hnd)
        {
            ReadCardBusy = false;
            if (hnd != null)
                hnd.ProgressStop();
            return ierr;
        }

        /// <summary>
        /// Returns 0 on success, -1 when an authentication failed, or an eStatCitireCard error
        /// code. A failure before block 4 is read leaves ReadBuff and the parsed fields of the
        /// previous card in place.
        /// </summary>
        public async Task<int> ReadCard(int pReader, ReadCardProgress hnd)
        {
            NrTrans = 0;
            CurReader = pReader;
            ReadCardBusy = true;
            byte[] retbuf, buf;
            byte[] bKey;

            bKey = GetKeyFromCIF(CIF0);

            if (hnd != null)
                hnd.ProgressStart();

            rdBlockErr = await LoadKey(pReader, bKey, 0);
            if (rdBlockErr.Length > 0)
                return ReadCardRet((int)eStatCitireCard.citire_key1_EROARE, hnd);
            await ReadCardSendProcent(hnd, 0.1);

            retbuf = await ReadBlock(pReader, 0, true, 16);
            if (rdBlockErr.Length > 0)
            {
                // Authentication failures are recognised by the word "autentificare", which starts
                // the authentication error text set in ReadBlock.
                if (rdBlockErr.IndexOf("autentificare") >= 0) return ReadCardRet(-1, hnd); else return ReadCardRet((int)eStatCitireCard.citire_EROARE, hnd);
            }
            string ss = "";
            for (int i = 0; i <= 5; i++)
            {
                if (ss.Length > 0) ss += " ";
                ss += string.Format("{0:X2}", retbuf[i]);
            }
            // USB reads blocks 1 and 2 separately. Bluetooth asks for 32 bytes at block 1 in one
            // exchange.
            if (rdUsb != null)
            {
                buf = await ReadBlock(pReader, 1, false, 16);
                if (rdBlockErr.Length > 0) return ReadCardRet((int)eStatCitireCard.citire_EROARE, hnd);
                ss = System.Text.Encoding.UTF8.GetString(buf);
                await ReadCardSendProcent(hnd, 0.15);
                buf = await ReadBlock(pReader, 2, false, 16);
                if (rdBlockErr.Length > 0) return ReadCardRet((int)eStatCitireCard.citire_EROARE, hnd);
                ss += System.Text.Encoding.UTF8.GetString(buf);
                await ReadCardSendProcent(hnd, 0.2);
            }
            else if (rdBlue != null)
            {
                buf = await ReadBlock(pReader, 1, false, 32);
                if (rdBlockErr.Length > 0) return ReadCardRet((int)eStatCitireCard.citire_EROARE, hnd);
                ss = System.Text.Encoding.UTF8.GetString(buf);
                await ReadCardSendProcent(hnd, 0.2);
            }
            int i0 = ss.IndexOf(";");
            // A missing ';', or one at position 0, means no card number can be taken, so the read
            // stops with the CIF error.
            if (i0 <= 0) return ReadCardRet((int)eStatCitireCard.citire_EROARE_CIF, hnd);
            ss = ss.Substring(i0 + 1);

            CardCIF = ss;
            // From here on the data sectors are read with the key derived from the card's own
            // number.
            bKey = GetKeyFromCIF(CardCIF);
            rdBlockErr = await LoadKey(pReader, bKey, 0);
            if (rdBlockErr.Length > 0)
                return ReadCardRet((int)eStatCitireCard.citire_key2_EROARE, hnd);
            await ReadCardSendProcent(hnd, 0.25);

            int n = 1, j = 0, i1 = 4;
            if (rdUsb != null)
            {
                // Walks blocks 4..63, skips trailers, and authenticates at the first block of each
                // sector. The first two bytes of block 4 (low byte first) give the total length n,
                // which counts those two bytes. Example n=100: blocks 4, 5, 6, 8, 9 and 10 give 16
                // bytes each, and block 12 gives the last 4.
                while (i1 <= 63 && j < n)
                {
                    if (((i1 + 1) % 4) != 0)
                    {
                        retbuf = await ReadBlock(pReader, (byte)i1, ((i1 % 4) == 0), 16);
                        if (rdBlockErr.Length > 0)
                        {
                            if (rdBlockErr.IndexOf("autentificare") >= 0) return ReadCardRet(-1, hnd); else return ReadCardRet((int)eStatCitireCard.citire_EROARE, hnd);
                        }
                        if (i1 == 4)
                        {
                            n = retbuf[1] * 256 + retbuf[0];
                            ReadBuff = new byte[n];
                        }
                        i0 = (n - j) >= 16 ? 16 : n - j;
                        Array.Copy(retbuf, 0, ReadBuff, j, i0);
                        j += i0;
                        await ReadCardSendProcent(hnd, 0.25 + 0.75 * ((double)j / n));
                    }
                    i1++;
                }
            }
            else if (rdBlue != null)
            {
                // Bluetooth reads 48 bytes, that is the three data blocks of a sector, starting at
                // each sector's first block (4, 8, …, 60), and authenticates every time.
                while (i1 <= 60 && j < n)
                {
                    retbuf = await ReadBlock(pReader, (byte)i1, true, 48);
                    if (rdBlockErr.Length > 0)
                    {
                        if (rdBlockErr.IndexOf("autentificare") >= 0) return ReadCardRet(-1, hnd); else return ReadCardRet((int)eStatCitireCard.citire_EROARE, hnd);
                    }

                    if (i1 == 4)
                    {
                        n = retbuf[1] * 256 + retbuf[0];
                        ReadBuff = new byte[n];
                    }
                    i0 = (n - j) >= 48 ? 48 : n - j;
                    Array.Copy(retbuf, 0, ReadBuff, j, i0);
                    j += i0;
                    await ReadCardSendProcent(hnd, 0.25 + 0.75 * j / (double)n);
                    i1 += 4;
                }
            }

            // Parsing errors do not change the return value. They are reported only through
            // ParseError.
            ParseBuf();

            ReadCardBusy = false;
            if (hnd != null)
                hnd.ProgressStop();
            return 0;
        }

        /// <summary>
        /// Returns 0 when nothing was parsed or the stored offset lies past the buffer.
        /// </summary>
        public static int ImageCount()
        {
            if (IndexImgCount == 0 || ReadBuff == null) return 0;
            if (IndexImgCount >= ReadBuff.Length) return 0;
            return ReadBuff[IndexImgCount];
        }

        /// <summary>
        /// Layout: bytes 0–1 are the length, 2–5 IdCard, and 6 the cancel flag (non-zero means
        /// cancelled). Byte 7 is the length L of the name field, whose UTF-16 text starts at byte 9
        /// and is L-2 bytes long, split by ';'. At 7+L comes a length byte k and k-1 ASCII bytes
        /// split by ';'. At 7+L+k comes the image count. Any exception ends up in ParseError, and
        /// fields set before it keep their values.
        /// </summary>
        void ParseBuf()
        {
            IndexImgCount = 0;
            Text = ""; IntervalText = "";
            Trasee1.Clear(); Trasee2.Clear();
            IdCard = -1;
            Nume = ""; Prenume = ""; ParseError = "";
            Gratuitate = "";
            DeLa12 = null; PanaLa12 = null; NrCal1 = 0; IndexNrCal1 = 0;
            DeLa22 = null; PanaLa22 = null; NrCal2 = 0; IndexNrCal2 = 0;
            SaDu1 = true; CuSc1 = false;
            SaDu2 = true; CuSc2 = false;
            CalZi1 = 0; CalZi2 = 0;
            string[] sa;
            char[] sep;
            try
            {
                byte[] rb = ReadBuff;

                int n = rb[1] * 256 + rb[0];
                IdCard = 0;
                for (int i = 0; i <= 3; i++)
                    IdCard += (int)Math.Pow(256, i) * rb[2 + i];
                if (rb[6] != 0) Anulat = true; else Anulat = false;
                string s = Encoding.Unicode.GetString(rb, 9, rb[7] - 2);
                sep = new char[] { ';' };
                sa = s.Split(sep);
                Nume = sa[0];
                Prenume = sa[1];
                string sm = sa[0] + " " + sa[1];
                if (Anulat) sm += " (ANULAT)";

                int i1 = 7 + rb[7];
                int k = rb[i1];
                // The ASCII part holds five ';' fields. Empty date or type fields become
                // DBNull.Value, not null.
                sa = Encoding.ASCII.GetString(rb, i1 + 1, k - 1).Split(sep);
                CI = sa[0];
                CNP = sa[1];
                if (sa[2] != "") DataNasterii = StrToDate(sa[2]); else DataNasterii = System.DBNull.Value;
                if (sa[3] != "") IdTipLeg = Convert.ToInt32(sa[3]); else IdTipLeg = System.DBNull.Value;
                Gratuitate = sa[4];

                IndexImgCount = i1 + k;
                n = rb[IndexImgCount];
                // Only 1 or 2 images are accepted. Any other count leaves both images unparsed and
                // flags the data as corrupt.
                if (n != 1 && n != 2)
                    ParseError = "Date card corupte";
                else
                {
                    GetImage1();
                    if (n == 2)
                        GetImage2();
                }
            }
            catch (Exception e)
            {
                ParseError = e.Message;
            }
        }

        /// <summary>
        /// Image 1 starts right after the count byte. Its first byte m is the length of its header,
        /// counting that byte. Header text bytes 1..m-1 hold ';' fields: start, end, optional
        /// second start and end, day field, value and VAT. At offset m the route section begins
        /// with its own 2-byte length k, so the image spans m+k bytes.
        /// </summary>
        void GetImage1()
        {
            int m, n, k, i1;
            string[] sa;
            char[] sep;
            byte[] rb = ReadBuff;

            m = rb[IndexImgCount + 1];
            n = IndexImgCount + 1 + m;
            k = rb[n] + rb[n + 1] * 256;
            byte[] rbi = new byte[m + k];
            IndexBuff1 = IndexImgCount + 1;
            Array.Copy(rb, IndexBuff1, rbi, 0, rbi.Length);
            i1 = rbi[0];
            // The counter sits two bytes into the route section, after its length. The offset is
            // stored as an absolute ReadBuff position for WriteCard.
            IndexNrCal1 = IndexImgCount + 1 + i1 + 2;
            string s = Encoding.ASCII.GetString(rbi, 1, i1 - 1);
            sep = new char[] { ';' };
            sa = s.Split(sep);
            DeLa11 = StrToDate(sa[0]);
            PanaLa11 = StrToDate(sa[1]);
            if (sa[2].Length > 0 && sa[3].Length > 0)
            {
                DeLa12 = StrToDate(sa[2]);
                PanaLa12 = StrToDate(sa[3]);
            }
            else
            {
                DeLa12 = null;
                PanaLa12 = null;
            }
            NrZileText1 = sa[4];
            bool bzi = false;
            CalZi1 = 0;
            sep = new char[] { ':' };
            // A day field such as "30:1:0:2" gives NrZileText1 "30", SaDu1 true, CuSc1 false and
            // CalZi1 2. Without ':' the whole field becomes NrZileText1 and SaDu1 and CuSc1 keep
            // the defaults set in ParseBuf.
            string[] sa1 = sa[4].Split(sep);
            if (sa1.Length > 1)
            {
                NrZileText1 = sa1[0];
                SaDu1 = sa1[1] == "1";
                if (sa1.Length > 2)
                    CuSc1 = sa1[2] == "1";
                if (sa1.Length > 3 && sa1[3].Trim().Length > 0)
                {
                    CalZi1 = Convert.ToByte(sa1[3]);
                    bzi = CalZi1 > 0;
                }
            }
            Valoare1 = System.DBNull.Value;
            if (sa[5].Trim() != "")
                Valoare1 = Convert.ToDouble(sa[5], CultureInfo.InvariantCulture);
            TVA1 = System.DBNull.Value;
            if (sa[6].Trim() != "")
                TVA1 = Convert.ToDouble(sa[6], CultureInfo.InvariantCulture);
            // FF FF in the counter bytes marks an unlimited card, stored as -1. DateValidate
            // treats -1 as non-zero, so the card passes.
            if (rbi[i1 + 2] != 0xff || rbi[i1 + 3] != 0xff)
                NrCal1 = rbi[i1 + 2] + rbi[i1 + 3] * 256;
            else
                NrCal1 = -1;

            AllTrasee1 = GetTrasee(rbi, i1, bzi, Trasee1);
        }

        /// <summary>
        /// i is the offset of the route section in buf. It holds a 2-byte section length n, two
        /// counter bytes, a route count c at i+4, the entries, and a type byte at i+n-1. c = 0
        /// means all routes and returns true with an empty list. A type other than 0 or 1 returns
        /// false with no routes.
        /// </summary>
        bool GetTrasee(byte[] buf, int i, bool bzi, List<Traseu> pTrasList)
        {
            Traseu trs;
            string[] sa1;
            int i1, k, n, ii, iu;
            bool allt;

            ii = 0; iu = 0;
            n = buf[i] + buf[i + 1] * 256;
            byte itip = buf[i + n - 1];
            if (buf[i + 4] == 0)
                allt = true;
            else
            {
                allt = false;
                if (bzi) ii = buf[i + 4] * 2;
                // Type 0: each route takes two bytes from i+5, and the Id is read from the first.
                // With a day limit, the day and count pairs follow directly after the c entries.
                if (itip == 0)
                {
                    if (bzi) iu = i + 5 + buf[i + 4] * 2;
                    for (i1 = 0; i1 < buf[i + 4]; i1++)
                    {
                        trs = new Traseu();
                        trs.Id = buf[i + 5 + 2 * i1];
                        if (bzi)
                        {
                            trs.CalZiIndex = iu;
                            trs.CalZi = buf[iu];
                            trs.CalZiNr = buf[iu + 1];
                            iu += 2;
                        }
                        pTrasList.Add(trs);
                    }
                }
                else
                    if (itip == 1)
                {
                    // Type 1: the ASCII text runs from i+5 up to the per-day pairs, which sit just
                    // before the type byte. Entries are split by '/', each as "id" or
                    // "id(dep-arr)". Example "12/15(A-B)": Id 12, then Id 15 with CardPlec "A" and
                    // CardSos "B".
                    if (bzi) iu = i + n - 1 - ii;
                    string s = Encoding.ASCII.GetString(buf, i + 5, n - 6 - ii);
                    sa1 = s.Split(new string[] { "/" }, StringSplitOptions.None);
                    for (i1 = 0; i1 < sa1.Length; i1++)
                    {
                        trs = new Traseu();
                        k = sa1[i1].IndexOf("(");
                        if (k > 0)
                        {
                            s = sa1[i1].Substring(k + 1);
                            sa1[i1] = sa1[i1].Substring(0, k);
                            s = s.Substring(0, s.Length - 1);
                            k = s.IndexOf("-");
                            if (k > 0)
                            {
                                trs.CardPlec = s.Substring(0, k);
                                trs.CardSos = s.Substring(k + 1);
                            }
                        }
                        // A route id that is not a number throws here, and ParseBuf then records
                        // the message in ParseError.
                        trs.Id = Convert.ToInt32(sa1[i1]);
                        if (bzi)
                        {
                            trs.CalZiIndex = iu;
                            trs.CalZi = buf[iu];
                            trs.CalZiNr = buf[iu + 1];
                            iu += 2;
                        }
                        pTrasList.Add(trs);
                    }
                }
            }
            return allt;
        }

        /// <summary>
        /// Image 2 follows image 1 directly, at IndexBuff1 + m + k, and uses the same layout and
        /// the same parsing steps.
        /// </summary>
        void GetImage2()
        {
            int m, n, k, i1;
            string[] sa;
            char[] sep;
            byte[] rb = ReadBuff;

            m = rb[IndexImgCount + 1];
            n = IndexImgCount + 1 + m;
            k = rb[n] + rb[n + 1] * 256;
            i1 = n + k;
            m = rb[i1];
            n = i1 + m;
            k = rb[n] + rb[n + 1] * 256;
            byte[] rbi = new byte[m + k];
            IndexBuff2 = i1;
            Array.Copy(rb, IndexBuff2, rbi, 0, rbi.Length);
            i1 = rbi[0];
            IndexNrCal2 = IndexBuff2 + i1 + 2;
            string s = Encoding.ASCII.GetString(rbi, 1, i1 - 1);
            sep = new char[] { ';' };
            sa = s.Split(sep);
            DeLa21 = StrToDate(sa[0]);
            PanaLa21 = StrToDate(sa[1]);
            if (sa[2].Length > 0 && sa[3].Length > 0)
            {
                DeLa22 = StrToDate(sa[2]);
                PanaLa22 = StrToDate(sa[3]);
            }
            else
            {
                DeLa22 = null;
                PanaLa22 = null;
            }
            NrZileText2 = sa[4];
            bool bzi = false;
            CalZi2 = 0;
            sep = new char[] { ':' }; string[] sa1 = sa[4].Split(sep);
            if (sa1.Length > 1)
            {
                NrZileText2 = sa1[0];
                SaDu2 = sa1[1] == "1";
                if (sa1.Length > 2)
                    CuSc2 = sa1[2] == "1";
                if (sa1.Length > 3 && sa1[3].Trim().Length > 0)
                {
                    CalZi2 = Convert.ToByte(sa1[3]);
                    bzi = CalZi2 > 0;
                }
            }
            if (sa[5].Trim() != "")
                Valoare2 = Convert.ToDouble(sa[5], CultureInfo.InvariantCulture);
            TVA2 = System.DBNull.Value;
            if (sa[6].Trim() != "")
                TVA2 = Convert.ToDouble(sa[6], CultureInfo.InvariantCulture);
            if (rbi[i1 + 2] != 0xff || rbi[i1 + 3] != 0xff)
                NrCal2 = rbi[i1 + 2] + rbi[i1 + 3] * 256;
            else
                NrCal2 = -1;

            AllTrasee2 = GetTrasee(rbi, i1, bzi, Trasee2);
        }

        /// <summary>
        /// Formats both bounds as dd/MM/yyyy for display.
        /// </summary>
        static void SetIntervalText(DateTime d1, DateTime d2)
        {
            IntervalText = string.Format("{0:dd/MM/yyyy}", d1) + " - " + string.Format("{0:dd/MM/yyyy}", d2);
        }

        /// <summary>
        /// Tests image 1's main period, then its optional second one, then (with two images) image
        /// 2's periods in the same order. The first period that contains d and has a non-zero
        /// counter sets IIVal and gives DataOK. A matching period with a counter of 0 makes the
        /// result -1; no match gives DataNOTOK. Bounds are midnight values, so d with a time of day
        /// on the last day falls outside.
        /// </summary>
        public static int DateValidate(DateTime d)
        {
            // Cleared first, so a failed check leaves no image selected for the later calls.
            IIVal = 0;
            int n = ImageCount();
            int ierr = (int)E_DateValid.DataNOTOK; // Nu are dreptul actual
            if (n != 1 && n != 2) return (int)E_DateValid.DataNOTOK;
            if (d >= DeLa11 && d <= PanaLa11)
            {
                if (NrCal1 != 0)
                {
                    IIVal = 1;
                    SetIntervalText(DeLa11, PanaLa11);
                    return (int)E_DateValid.DataOK;
                }
                else
                    ierr = -1;
            }
            if (DeLa12 != null && PanaLa12 != null && d >= Convert.ToDateTime(DeLa12) && d <= Convert.ToDateTime(PanaLa12))
            {
                if (NrCal1 != 0)
                {
                    IIVal = 1;
                    SetIntervalText(Convert.ToDateTime(DeLa12), Convert.ToDateTime(PanaLa12));
                    return (int)E_DateValid.DataOK;
                }
                else
                    ierr = -1;
            }
            if (n == 1) return ierr;
            if (d >= DeLa21 && d <= PanaLa21)
            {
                if (NrCal2 != 0)
                {
                    IIVal = 2;
                    SetIntervalText(DeLa21, PanaLa21);
                    return (int)E_DateValid.DataOK;
                }
                else
                    ierr = -1;
            }
            if (DeLa22 != null && PanaLa22 != null && d >= Convert.ToDateTime(DeLa22) && d <= Convert.ToDateTime(PanaLa22))
            {
                if (NrCal2 != 0)
                {
                    IIVal = 2;
                    SetIntervalText(Convert.ToDateTime(DeLa22), Convert.ToDateTime(PanaLa22));
                    return (int)E_DateValid.DataOK;
                }
                else
                    ierr = -1;
            }
            return ierr;
        }

        /// <summary>
        /// Returns true when no image is selected.
        /// </summary>
        public bool ValidSambDum()
        {
            if (IIVal == 1) return SaDu1;
            if (IIVal == 2) return SaDu2;
            return true;
        }

        /// <summary>
        /// Returns false when no image is selected.
        /// </summary>
        public bool ValidCursScol()
        {
            if (IIVal == 1) return CuSc1;
            if (IIVal == 2) return CuSc2;
            return false;
        }

        /// <summary>
        /// Returns null when DateValidate did not select an image.
        /// </summary>
        public List<Traseu> CurrTrasList
        {
            get
            {
                if (IIVal == 0) return null;
                if (IIVal == 1) return Trasee1;
                return Trasee2;
            }
        }

        /// <summary>
        /// Returns 0 when no image is selected or the route is missing from the list. It returns
        /// TraseuValid for an all-routes image or a listed route. It returns NrCalatoriiPeTraseuNOK
        /// when a day limit is set, the route's stored day equals pz and no trips remain. Example:
        /// stored day 5 with count 0 fails for pz 5 but passes for pz 6, where WriteCard restarts
        /// the count.
        /// </summary>
        public int TraseuValidate(int pId, byte pz)
        {
            int i;
            if (IIVal == 0) return 0;
            List<Traseu> lst;
            byte bz = 0;
            if (IIVal == 1)
            {
                if (AllTrasee1) return (int)E_TraseuValid.TraseuValid; //toate traseele
                lst = Trasee1;
                bz = CalZi1;
            }
            else
            {
                if (AllTrasee2) return (int)E_TraseuValid.TraseuValid; //toate traseele
                lst = Trasee2;
                bz = CalZi2;
            }
            i = 0;
            int iret = 0;
            for (i = 0; i < lst.Count; i++)
                if (lst[i].Id == pId)
                {
                    iret = (int)E_TraseuValid.TraseuValid;
                    if (bz > 0 && lst[i].CalZi == pz && lst[i].CalZi > 0 && lst[i].CalZiNr == 0)
                    {
                        iret = (int)E_TraseuValid.NrCalatoriiPeTraseuNOK;
                        break;
                    }
                    else
                        break;
                }
            return iret;
        }

        /// <summary>
        /// Returns -1 for an unlimited image, since the counter is passed through unchanged.
        /// </summary>
        public static int NrCalatorii()
        {
            if (IIVal == 0) return 0;
            if (IIVal == 1) return NrCal1; else if (IIVal == 2) return NrCal2;
            return 0;
        }

        /// <summary>
        /// Expects a 4-digit year, a 2-digit month and then the day. Shorter text, non-digits or an
        /// impossible date throw.
        /// </summary>
        DateTime StrToDate(string s)
        {
            int i1 = Convert.ToInt32(s.Substring(0, 4));
            int i2 = Convert.ToInt32(s.Substring(4, 2));
            int i3 = Convert.ToInt32(s.Substring(6));
            return new DateTime(i1, i2, i3);
        }

        /// <summary>
        /// Sends Load Keys (FF 82) to put the 6-byte key into reader slot pKeyNum. It returns ""
        /// when the reply starts with 90 00, otherwise an error or exception message. The first
        /// reply bytes are preset to 1 so that an unwritten buffer never reads as success.
        /// </summary>
        private async Task<string> LoadKey(int pReader, byte[] pKey, byte pKeyNum)
        {
            byte[] sendbuf = new byte[11];
            byte[] recvBuf = new byte[100];

            sendbuf[0] = 0xFF;
            sendbuf[1] = 0x82;
            sendbuf[2] = 0x00;
            sendbuf[3] = pKeyNum;
            sendbuf[4] = 0x06;
            Array.Copy(pKey, 0, sendbuf, 5, 6);

            recvBuf[0] = 1;
            recvBuf[1] = 1;

            string s = "Eroare incarcare Key A";
            int n = 0;
            try
            {
                if (pReader == 1)
                    n = rdUsb.Transmit(0, sendbuf, sendbuf.Length, recvBuf, recvBuf.Length);
                else if (pReader == 2)
                    n = await BlueTransmit(sendbuf, sendbuf.Length, recvBuf);
                else
                    s = "Param curent reader invalid";
                if (n >= 2 && recvBuf[0] == 0x90 && recvBuf[1] == 0x00)
                    s = "";
            }
            catch (Exception e)
            {
                s = e.Message;
            }
            return s;
        }

        /// <summary>
        /// When pAuth is set, it first sends General Authenticate (FF 86) for the block with key
        /// type A from slot 0. It then sends Update Binary (FF D6) with 16 bytes, where a shorter
        /// buf is padded with zeros. Success needs exactly two reply bytes, 90 00. It returns "" or
        /// the first error met.
        /// </summary>
        async Task<string> WriteBlock(int pReader, byte iBlock, byte[] buf, int buflen, bool pAuth)
        {
            byte[] sendbuf = new byte[21];
            byte[] recvBuf = new byte[100];
            int n = 0;
            string s = "", serr = "";

            /* Authentication Command for Mifare 1K Card */
            if (pAuth)
            {
                s = "Eroare de autentificare block " + iBlock.ToString();
                sendbuf[0] = 0xFF;	/* Class */
                sendbuf[1] = 0x86;	/* INS */
                sendbuf[2] = 0x00;	/* P1 */
                sendbuf[3] = 0x00;	/* P2 */
                sendbuf[4] = 0x05;	/* Lc */

                sendbuf[5] = 0x01;	/* Byte 1 */
                sendbuf[6] = 0x00;	/* Byte 2 */
                sendbuf[7] = iBlock;	/* Byte 3 */
                sendbuf[8] = 0x60;	/* Byte 4, Key Type A */
                sendbuf[9] = 0x00;	/* Byte 5, Key number */
                try
                {
                    n = 0;
                    if (pReader == 1)
                    {
                        n = rdUsb.Transmit(0, sendbuf, 10, recvBuf, recvBuf.Length);
                    }
                    else if (pReader == 2)
                    {
                        n = await BlueTransmit(sendbuf, 10, recvBuf);
                    }
                    else
                        s = "Param curent reader invalid.";
                    if (n >= 0 && recvBuf[0] == 0x90 && recvBuf[1] == 0x00) s = "";
                }
                catch (Exception e)
                {
                    s = e.Message;
                }
                if (s.Length > 0)
                {
                    serr = s;
                    return serr;
                }
            }

            s = "Eroare scriere block " + iBlock.ToString();
            sendbuf[0] = 0xFF;
            sendbuf[1] = 0xD6;
            sendbuf[2] = 0x00;
            sendbuf[3] = iBlock;
            sendbuf[4] = 0x10;

            for (int i = 0; i < 16; i++)
                sendbuf[5 + i] = 0x00;

            Array.Copy(buf, 0, sendbuf, 5, buflen);


            try
            {
                recvBuf[0] = 1;
                recvBuf[1] = 1;
                n = 0;
                if (pReader == 1)
                    n = rdUsb.Transmit(0, sendbuf, 21, recvBuf, recvBuf.Length);
                else if (pReader == 2)
                    n = await BlueTransmit(sendbuf, 21, recvBuf);
                else s = "Param curent reader invalid.";

                if (n == 2 && recvBuf[0] == 0x90 && recvBuf[1] == 0x00)
                    s = "";
            }
            catch (Exception e)
            {
                s = e.Message;
            }

            if (s.Length > 0) serr = s;
            return serr;
        }

        /// <summary>
        /// Result of the last ReadBlock, or of a LoadKey in ReadCard: empty on success, otherwise
        /// the error text. ReadCard checks it after every call.
        /// </summary>
        string rdBlockErr;

        /// <summary>
        /// Optional authentication as in WriteBlock, then Read Binary (FF B0) asking for recvbuflen
        /// bytes. Success needs exactly recvbuflen+2 reply bytes ending in 90 00. On failure it
        /// returns an empty array and sets rdBlockErr. recvBuf has 100 bytes, so recvbuflen can be
        /// at most 98.
        /// </summary>
        async Task<byte[]> ReadBlock(int pReader, byte iBlock, bool pAuth, byte recvbuflen = 16)
        {
            byte[] sendbuf = new byte[11];
            byte[] recvBuf = new byte[100];
            byte[] retbuf = new byte[0];
            string s = "";
            int n = 0;
            rdBlockErr = "";

            /* Authentication Command for Mifare 1K Card */
            if (pAuth)
            {
                s = "Eroare de autentificare block " + iBlock.ToString();
                sendbuf[0] = 0xFF;	/* Class */
                sendbuf[1] = 0x86;	/* INS */
                sendbuf[2] = 0x00;	/* P1 */
                sendbuf[3] = 0x00;	/* P2 */
                sendbuf[4] = 0x05;	/* Lc */

                sendbuf[5] = 0x01;	/* Byte 1 */
                sendbuf[6] = 0x00;	/* Byte 2 */
                sendbuf[7] = iBlock;	/* Byte 3 */
                sendbuf[8] = 0x60;	/* Byte 4, Key Type A */
                sendbuf[9] = 0x00;	/* Byte 5, Key number */
                try
                {
                    n = 0;
                    if (pReader == 1)
                    {
                        n = rdUsb.Transmit(0, sendbuf, 10, recvBuf, recvBuf.Length);
                    }
                    else if (pReader == 2)
                    {
                        n = await BlueTransmit(sendbuf, 10, recvBuf);
                    }
                    else s = "Param curent reader invalid";
                    if (n >= 0 && recvBuf[0] == 0x90 && recvBuf[1] == 0x00) s = "";
                }
                catch (Exception e)
                {
                    s = e.Message;
                }
                if (s.Length > 0)
                {
                    rdBlockErr = s;
                    return retbuf;
                }
            }

            s = "Eroare citire block " + iBlock.ToString();
            sendbuf[0] = 0xFF;
            sendbuf[1] = 0xB0;
            sendbuf[2] = 0x00;
            sendbuf[3] = iBlock;
            sendbuf[4] = recvbuflen;
            try
            {
                // Presets the status position with non-success bytes so that a short or missing
                // reply cannot pass the check.
                recvBuf[recvbuflen] = 1;
                recvBuf[recvbuflen + 1] = 1;
                n = 0;
                if (pReader == 1)
                    n = rdUsb.Transmit(0, sendbuf, 5, recvBuf, recvBuf.Length);
                else if (pReader == 2)
                    n = await BlueTransmit(sendbuf, 5, recvBuf);
                else s = "Param curent reader invalid";

                if (n == recvbuflen + 2 && recvBuf[recvbuflen] == 0x90 && recvBuf[recvbuflen + 1] == 0x00)
                    s = "";
            }
            catch (Exception e)
            {
                s = e.Message;
            }

            if (s.Length == 0)
            {
                retbuf = new byte[recvbuflen];
                Array.Copy(recvBuf, 0, retbuf, 0, recvbuflen);
            }
            else
                rdBlockErr = s;
            return retbuf;
        }

        /// <summary>
        /// Counts Bluetooth exchanges that got a reply or timed out. ReadCard and WriteCard reset
        /// it.
        /// </summary>
        public int NrTrans;

        /// <summary>
        /// Sends a copy of the first sendlen bytes and then polls every 5 ms for up to 5 seconds. A
        /// reply with error code 0 is copied into recbuf, cut to recbuf's size, and its full length
        /// is returned. A non-zero error code throws at once, and no reply throws a timeout.
        /// </summary>
        public async Task<int> BlueTransmit(byte[] sendbuf, int sendlen, byte[] recbuf)
        {
            byte[] sbb = new byte[sendlen];
            int nerr = 0;
            bool bfErr = false;
            Array.Copy(sendbuf, sbb, sendlen);
            // Cleared before sending so that a reply left over from an earlier command is not
            // taken as this one's.
            ApduRes.Ready = false;
            rdBlue.TransmitApdu(sbb);

            DateTime t0 = DateTime.Now;

            while ((DateTime.Now - t0).TotalMilliseconds <= 5000)
            {
                await Task.Delay(5);
                if (ApduRes.Ready)
                {
                    bfErr = true;
                    if (ApduRes.ErrorCode == 0)
                    {
                        Array.Copy(ApduRes.Buff, recbuf, Math.Min(recbuf.Length, ApduRes.Buff.Length));
                        nerr = ApduRes.Buff.Length;
                        break;
                    }
                    else
                        throw new Exception("Eroare acces card.");
                }
            }

            NrTrans++;

            if (!bfErr) throw new Exception("Timeout acces card.");

            return nerr;
        }

        /// <summary>
        /// Bluetooth callback shared with BlueTransmit. A null apdu keeps the previous Buff. Ready
        /// is set only after Buff and ErrorCode are stored.
        /// </summary>
        public class OnResponseApduAvailableListener : Java.Lang.Object, BluetoothReader.IOnResponseApduAvailableListener
        {
            public bool Ready;
            public byte[] Buff;
            public int ErrorCode;
            public void OnResponseApduAvailable(BluetoothReader bluetoothReader, byte[] apdu, int errCode)
            {
                if (apdu != null)
                {
                    Buff = new byte[apdu.Length];
                    Array.Copy(apdu, Buff, apdu.Length);
                }
                ErrorCode = errCode;
                Ready = true;
            }
        }
    }
}
