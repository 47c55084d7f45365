using System;
using System.Text;

namespace _veltavo.org.util
{
    public class Converters        
    {
        /// <summary>
        /// The system ANSI code page, not strict ASCII.
        /// </summary>
        public static Encoding Default_ascii = Encoding.Default;
        
        
        public Converters() {}
        
        /// <summary>Convert a string to its byte representation</summary>
        /// <param name="source">String to be converted</param>
        /// <returns>An array of bytes</returns>
        public static byte[] ToByteArray(string source)
        {
            // Keeps only the low byte of each char; characters above 255 are truncated.
            byte[]   bytea    = new byte[source.Length];
            for (int i = 0;i<bytea.Length;i++)
                bytea[i] = (byte)source[i];


            return  bytea;
        }


        // convert unicode to  8-bit ASCII
        // using explicit converter
        public static string ToASCII(string unicodeString)
        {
           

            // create Unicode encoding object
            Encoding unicode = System.Text.Encoding.Unicode;
            // unicode encoder
            Encoding ascii = System.Text.Encoding.ASCII;
            // ascii encoder

            // write Unicode unicodeString to byte array
            byte[] unicodeBytes = unicode.GetBytes(unicodeString);

           
            // perform conversion
            byte[] asciiBytes = System.Text.Encoding.Convert(
               unicode, ascii, unicodeBytes);

            // create a character buffer array
            // sized to the number of characters in the buffer
            char[] asciiChars = new char[
               ascii.GetCharCount(asciiBytes, 0, asciiBytes.Length)];

            // write ASCII encoded characters
            // to our character buffer array
            ascii.GetChars(asciiBytes, 0, asciiBytes.Length, asciiChars, 0);

            // write the character array 
            // to a new ASCII encoded string
            string asciiString = new string(asciiChars);

            return asciiString;
        }



        /// <summary>
        /// Converts text that is encoded like =?us-ascii?Q?Kings?= to plain ascii
        /// 
        /// NON INTERNET HEADER STANDADT =?charset?.?text?= e.g. =?ISO-8859-1?Q?Re=3A_=5Bspecs=5D_Heading_continuation?=
        /// with 
        /// 'Q' means the text payload is QuodedPrintable
        /// 'B' means the text payload is Base64 encoded
        /// the charSet indicates the charset used e.g ASCII, ISO-8859-ETC
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        public static string NonInternetASCIIToASCII(string text)
        {
            // charset encoding to decode e.g UTF-8 or ISO
            if (text == null) return null;

            // Decodes every =?charset?X?text?= word; text between words is copied unchanged, and
            // the plain text is returned when no word is present.
            int indexStart = text.IndexOf("=?");

            if (indexStart < 0) return text;

            try
            {
                int readIndex = 0;

                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                while (indexStart >= 0)
                {
                    sb.Append(text.Substring(readIndex, indexStart - readIndex));

                    int endOfCharSet = text.IndexOf("?", indexStart + 2);
                    string charSet = text.Substring(indexStart + 2, endOfCharSet - indexStart - 2);

                    // Only the encoding letter is read; the separator after it is skipped by
                    // starting the end search at +3.
                    char encodeType = char.ToUpper(text[endOfCharSet + 1]);


                    // A missing closing ?= makes Substring throw, so the whole input is returned
                    // unchanged.
                    int indexEnd = text.IndexOf("?=", endOfCharSet + 3);
                    string encText = text.Substring(endOfCharSet + 3, indexEnd - endOfCharSet - 3);
                    // Reading resumes right after ?=; the whitespace between adjacent encoded
                    // words is kept.
                    readIndex = indexEnd + 2;

                    indexStart = text.IndexOf("=?", readIndex);

                    sb.Append(DecodeRFC1342(charSet, encodeType, encText));

                }
                sb.Append(text.Substring(readIndex, text.Length - readIndex));

                return sb.ToString();
            }
            catch (Exception e)
            {
                Logger.log("NonInternetASCIIToASCII " + e);
                Logger.log("Text:"+text);
                return text;
            }
        }


        /// <summary>
        /// This class convert content encoding schema for MIME standard
        /// </summary>
        /// <param name="CharSet">text charactor encoding 'ISO-8859-1' or 'UTF-8'</param>
        /// <param name="ENCODETYPE">Type of text encoding, 'Q' is QuodedPrintable and 'B' is for Base64</param>
        /// <param name="encodedtext">string to decode</param>
        /// <returns>decoded byte arry as given by MIME standard</returns>
        static string DecodeRFC1342(string CharSet, char ENCODETYPE, string encodedtext)
        {
            string returntext = encodedtext;
            try
            {
                // An unknown charset throws and the encoded text is returned as is.
                Encoding convertEncoding = Encoding.GetEncoding(CharSet);

                if (ENCODETYPE == 'Q')
                {
                    StringBuilder sb = new StringBuilder();
                    // Keeps the bytes of a character that spans several =XX escapes until it is whole.
                    Decoder decoder = convertEncoding.GetDecoder();
                    char[] chars = new char[2];
                    for (int ix = 0; ix < encodedtext.Length; ix++)
                    {
                        char aChar = encodedtext[ix];
                        // =3A becomes byte 0x3A decoded by the charset; an underscore stands for
                        // a space.
                        if (aChar == '=')
                        {
                            byte[] hex = new byte[1];
                            hex[0] = System.Convert.ToByte("" + encodedtext[++ix] + encodedtext[++ix], 16);
                            sb.Append(chars, 0, decoder.GetChars(hex, 0, 1, chars, 0));
                        }
                        else
                        {
                            sb.Append(aChar == '_' ? ' ' : aChar);
                        }
                    }

                    return sb.ToString();
                }
                else if (ENCODETYPE == 'B') 
                {
                    byte[] base64Arr = System.Convert.FromBase64String(encodedtext);
                    char[] fromEncodingChars = convertEncoding.GetChars(base64Arr);
                    return new string(fromEncodingChars);
                }
                else 
                {
                    // Retain the original original string not possible other encoding type       
                    returntext = encodedtext;
                }                                
               
            }
            catch (Exception e)
            {
                Logger.log("DecodeRFC1342 error " + e);
                returntext = encodedtext;
            }
            return returntext;
        }
    }
}
