// Stand-in for Unity's TextAsset, Font (+FontStyle) and AudioClip: assets holding the bytes they were made from.
using System;
using System.Collections.Generic;
using System.Text;
using SkiaSharp;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        byte[] data;

        internal TextAsset(string name, byte[] bytes)
        {
            this.name = name;
            data = bytes;
        }

        public byte[] bytes { get { return data; } }
        public string text { get { return Decode(data); } }

        internal static string Decode(byte[] b)
        {
            if (b == null) return "";
            if (b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF) return Encoding.UTF8.GetString(b, 3, b.Length - 3);
            if (b.Length >= 2 && b[0] == 0xFF && b[1] == 0xFE) return Encoding.Unicode.GetString(b, 2, b.Length - 2);
            if (b.Length >= 2 && b[0] == 0xFE && b[1] == 0xFF) return Encoding.BigEndianUnicode.GetString(b, 2, b.Length - 2);
            return Encoding.UTF8.GetString(b);
        }
    }

    public enum FontStyle { Normal }

    public struct CharacterInfo
    {
        public int advance;
    }

    // Glyph advances are measured with SkiaSharp from the font file's data (or the system's default face).
    public class Font : Object
    {
        byte[] data;
        SKTypeface face;
        readonly HashSet<string> requested = new HashSet<string>();

        public Font(string name)
        {
            this.name = name;
        }

        internal Font(string name, byte[] data)
        {
            this.name = name;
            this.data = data;
        }

        public void RequestCharactersInTexture(string characters, int size = 0, FontStyle style = FontStyle.Normal)
        {
            // Only records the request; Unity also renders the glyphs into the font texture, but
            // nothing is rendered here.
            foreach (char c in characters ?? "") requested.Add(c + "|" + size + "|" + style);
        }

        public bool GetCharacterInfo(char ch, out CharacterInfo info, int size = 0, FontStyle style = FontStyle.Normal)
        {
            info = new CharacterInfo();
            if (!requested.Contains(ch + "|" + size + "|" + style)) return false;
            if (face == null) face = (data != null ? SKTypeface.FromData(SKData.CreateCopy(data)) : null) ?? SKTypeface.Default;
            using (SKFont f = new SKFont(face, size > 0 ? size : 16))
            {
                info.advance = (int)Math.Round(f.MeasureText(ch.ToString()));
            }
            return true;
        }
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }

        // Reads the length from a WAV header or an Ogg Vorbis stream; other formats keep length 0.
        internal AudioClip(string name, byte[] d)
        {
            this.name = name;
            int samples = 0, frequency = 0, channels = 0;
            if (d.Length >= 44 && Encoding.ASCII.GetString(d, 0, 4) == "RIFF" && Encoding.ASCII.GetString(d, 8, 4) == "WAVE")
            {
                int bits = 16, dataLen = 0;
                int size;
                for (int p = 12; p + 8 <= d.Length && (size = BitConverter.ToInt32(d, p + 4)) >= 0; p += 8 + size + (size & 1))
                {
                    string id = Encoding.ASCII.GetString(d, p, 4);
                    if (id == "fmt " && p + 24 <= d.Length)
                    {
                        channels = BitConverter.ToInt16(d, p + 10);
                        frequency = BitConverter.ToInt32(d, p + 12);
                        bits = BitConverter.ToInt16(d, p + 22);
                    }
                    else if (id == "data")
                    {
                        dataLen = Math.Min(size, d.Length - p - 8);
                        break;
                    }
                }
                if (channels > 0 && bits > 0) samples = dataLen / (channels * bits / 8);
            }
            else if (d.Length > 58 && Encoding.ASCII.GetString(d, 0, 4) == "OggS" && Encoding.ASCII.GetString(d, 29, 6) == "vorbis")
            {
                channels = d[39];
                frequency = BitConverter.ToInt32(d, 40);
                for (int p = d.Length - 14; p >= 0; p--)
                {
                    if (d[p] == 'O' && d[p + 1] == 'g' && d[p + 2] == 'g' && d[p + 3] == 'S')
                    {
                        samples = (int)BitConverter.ToInt64(d, p + 6);
                        break;
                    }
                }
            }
            if (frequency > 0) length = samples / (float)frequency;
        }
    }
}
