/*
 * Turns forecast values into "#RRGGBB" colour strings and turns such strings back into Color
 * objects. Each mapper picks the range its value falls in and interpolates linearly between two
 * fixed colour stops, passing the components as doubles to GetRGB, which rounds and formats them.
 * Each interpolated range ends at the colour where the next one starts, and values above the last
 * stop keep the final colour. Several mappers return a fixed colour of their own for negative
 * input.
 */
using System;
using System.Drawing;

namespace Fentetra.Service.Util
{
    public class ColourUtil
    {

        #region hex converter

        /// <summary>
        /// Builds "#RRGGBB" from three components, each rounded with Math.Round (banker's rounding:
        /// 2.5 becomes 2). Components must lie in 0..255. A larger value gives more than two hex
        /// digits, and a negative one gives eight.
        /// </summary>
        public static String GetRGB(double r, double g, double b)
        {
            int rInt = (int)Math.Round(r);
            int gInt = (int)Math.Round(g);
            int bInt = (int)Math.Round(b);

            String rs;
            String gs;
            String bs;

            // "X" gives uppercase hex without padding, so 10 becomes "A" and is padded to "0A"
            // below, while 255 gives "FF".
            rs = rInt.ToString("X");
            gs = gInt.ToString("X");
            bs = bInt.ToString("X");


            if (rs.Length < 2)
            {
                rs = '0' + rs;
            }
            if (gs.Length < 2)
            {
                gs = '0' + gs;
            }
            if (bs.Length < 2)
            {
                bs = '0' + bs;
            }

            string rgb = '#' + rs + gs + bs;


            return rgb.ToUpper();
        }
        #endregion

        /// <summary>
        /// Runs white up to 5, then through (103,247,241) at 8.9, (0,255,0) at 13.5, (255,240,0) at
        /// 18.8, (255,50,44) at 24.7, (255,10,200) at 31.7, (255,0,255) at 38, (150,50,255) at 45,
        /// (60,60,255) at 60 and pure blue from 70 on; negative input also gives white, as the
        /// three locals all hold 255.
        /// </summary>
        public static String GetRGBWind(double x)
        {
            int r = 255;
            int g = 255;
            int b = 255;
            // BEGIN COLOURING

            if (x < 0)
            {
                return GetRGB(r, g, b);
            }

            else if (x <= 5)
            {
                return GetRGB(255, 255, 255);
            }

            else if (x <= (8.9))
            {
                // Each branch computes start + t × (end − start) per component, with t = (x −
                // lower bound) / width; here the width is 8.9 − 5 = 3.9. For x = 7, t ≈ 0.513,
                // giving (177.05, 250.9, 247.8), rounded to "#B1FBF8".
                return (GetRGB(255 + ((x - 5) / 3.9) * -152, 255 + ((x - 5) / 3.9) * -8, 255 + ((x - 5) / 3.9) * -14));
            }


            else if (x <= (13.5))
            {
                return (GetRGB(103 + ((x - (8.9)) / 4.6) * -103, 247 + ((x - (8.9)) / 4.6) * 8, 241 + ((x - (8.9)) / 4.6) * -241));
            }


            else if (x <= (18.8))
            {
                return (GetRGB(0 + ((x - 13.5) / 5.3) * 255, 255 + ((x - 13.5) / 5.3) * -15, 0));
            }


            else if (x <= (24.7))
            {
                return (GetRGB(255, 240 + ((x - (18.8)) / 5.9) * -190, 0 + ((x - (18.8)) / 5.9) * 44));
            }


            else if (x <= (31.7))
            {
                return (GetRGB(255, 50 + ((x - (24.7)) / 7) * -40, 44 + ((x - (24.7)) / 7) * 156));
            }


            else if (x <= 38)
            {
                return (GetRGB(255, 10 + ((x - (31.7)) / 6.3) * -10, 200 + ((x - (31.7)) / 6.3) * 55));
            }


            else if (x <= 45)
            {
                return (GetRGB(255 + ((x - 38) / 7) * -105, 0 + ((x - 38) / 7) * 50, 255));
            }


            else if (x <= 60)
            {
                return (GetRGB(150 + ((x - 45) / 15) * -90, 50 + ((x - 45) / 15) * 10, 255));
            }


            else if (x <= 70)
            {
                return (GetRGB(60 + ((x - 60) / 10) * -60, 60 + ((x - 60) / 10) * -60, 255));
            }


            else
            {
                return (GetRGB(0, 0, 255));
            }
        }

        /// <summary>
        /// Same scheme with stops at −25 (80,255,220), −15 (171,190,255), 0 white, 10
        /// (255,255,100), 20 (255,170,0), 30 (255,50,50), 35 (255,0,110) and 40 (255,0,160); below
        /// −25 the first stop's colour is kept, above 40 the last.
        /// </summary>
        public static String GetRGBTemp(double x)
        {
            int r = 80;
            int g = 255;
            int b = 220;
            if (x < -25)
            {
                return (GetRGB(r, g, b));
            }
            else if (x <= -15)
            {
                return (GetRGB(80 + ((x - -25) / 10) * 91, 255 + ((x - -25) / 10) * -65, 220 + ((x - -25) / 10) * 35));
            }
            else if (x <= 0)
            {
                return (GetRGB(171 + ((x - -15) / 15) * 84, 190 + ((x - -15) / 15) * 65, 255));
            }
            else if (x <= 10)
            {
                // x = 5 gives blue 255 − 77.5 = 177.5, which rounds to the even 178: "#FFFFB2".
                return (GetRGB(255, 255, 255 + (x - 0) / 10 * -155));

            }
            else if (x <= 20)
            {
                return (GetRGB(255, 255 + (x - 10) / 10 * -85, 100 + (x - 10) / 10 * -100));

            }
            else if (x <= 30)
            {
                return (GetRGB(255, 170 + (x - 20) / 10 * -120, 0 + (x - 20) / 10 * 50));

            }
            else if (x <= 35)
            {
                return (GetRGB(255, 50 + (x - 30) / 5 * -50, 50 + (x - 30) / 5 * 60));

            }
            else if (x <= 40)
            {
                return (GetRGB(255, 0, 110 + (x - 35) / 5 * 50));

            }
            else
            {
                return (GetRGB(255, 0, 160));
            }
        }

        // Cloud
        public static String GetRGBCloud(double x)
        {
            int r = 80;
            int g = 255;
            int b = 220;

            if (x < 0)
            {
                return (GetRGB(r, g, b));
            }
            else if (x <= 100)
            {
                return (GetRGB(255 + ((x - 0) / 100) * -120, 255 + ((x - 0) / 100) * -120, 255 + ((x - 0) / 100) * -120));
            }
            else
            {
                return (GetRGB(135, 135, 135));
            }
        }
        // Precip
        public static String GetRGBPrecip(double x)
        {
            int r = 80;
            int g = 255;
            int b = 220;

            if (x < 0)
            {
                return (GetRGB(r, g, b));
            }
            else if (x <= 9)
            {
                return (GetRGB(255 + ((x - 0) / 9) * -140, 255 + ((x - 0) / 9) * -140, 255));
            }
            else
            {
                return (GetRGB(115, 115, 255));
            }
        }
        /// <summary>
        /// Same colours as GetRGBPrecip squeezed into 0 to 3, so x = 1.5 gives the "#B9B9FF" that
        /// 4.5 gives there.
        /// </summary>
        public static String GetRGBPrecip1(double x)
        {
            int r = 80;
            int g = 255;
            int b = 220;

            if (x < 0)
            {
                return (GetRGB(r, g, b));
            }
            else if (x <= 3)
            {
                return (GetRGB(255 + ((x - 0) / 3) * -140, 255 + ((x - 0) / 3) * -140, 255));
            }
            else
            {
                return (GetRGB(115, 115, 255));
            }
        }

        // htsgw
        public static String GetRGBHtsgw(double x)
        {
            int r = 80;
            int g = 255;
            int b = 220;

            if (x < 0)
            {
                return (GetRGB(r, g, b));
            }
            else if (x <= 0.3)
            {
                return (GetRGB(255, 255, 255));
            }
            else if (x <= 5)
            {
                return (GetRGB(255 + ((x - 0.3) / 4.7) * -165, 255 + ((x - 0.3) / 4.7) * -165, 255));
            }
            else if (x <= 10)
            {
                return (GetRGB(90 + ((x - 5) / 5) * -50, 90 + ((x - 5) / 5) * -50, 255 + ((x - 5) / 5) * -55));
            }
            else
            {
                return (GetRGB(40, 40, 200));
            }
        }

        /// <summary>
        /// Only splits negative from non-negative: negatives give (80,255,220), every other value
        /// white.
        /// </summary>
        public static String GetRGBPerpw(double x)
        {
            int r = 80;
            int g = 255;
            int b = 220;

            if (x < 0)
            {
                return (GetRGB(r, g, b));
            }
            else
            {
                return (GetRGB(255, 255, 255));
            }
        }

        /// <summary>
        /// Everything up to 900, negatives included, gives (80,255,220); the colour then blends to
        /// white at 1000 and to (115,115,255) at 1070, which is kept for all higher values. x = 950
        /// gives (167.5, 255, 237.5), rounded to even as "#A8FFEE".
        /// </summary>
        public static String GetRGBPress(double x)
        {
            int r = 80;
            int g = 255;
            int b = 220;

            if (x < 0)
            {
                return (GetRGB(r, g, b));
            }
            else if (x <= 900)
            {
                return (GetRGB(80, 255, 220));
            }
            else if (x <= 1000)
            {
                return (GetRGB(80 + ((x - 900) / 100) * 175, 255, 220 + ((x - 900) / 100) * 35));
            }
            else if (x <= 1070)
            {
                return (GetRGB(255 + ((x - 1000) / 70 * -140), 255 + ((x - 1000) / 70) * -140, 255));
            }
            else if (x <= 1200)
            {
                return (GetRGB(115, 115, 255));
            }
            else
            {
                return (GetRGB(115, 115, 255));
            }
        }

        /// <summary>
        /// Negative input gives (171,190,255); 0 to 50 blends from there to white, 50 to 100 drains
        /// blue to reach yellow, which is kept above 100. x = 75 gives blue 127.5, rounded to 128:
        /// "#FFFF80".
        /// </summary>
        public static String GetRGBrh(double x)
        {
            int r = 171;
            int g = 190;
            int b = 255;

            if (x < 0)
            {
                return (GetRGB(r, g, b));
            }
            else if (x <= 50)
            {
                return (GetRGB(171 + ((x - 0) / 50) * 84, 190 + ((x - 0) / 50) * 65, 255));
            }
            else if (x <= 100)
            {
                return (GetRGB(255, 255, 255 + (x - 50) / 50 * -255));
            }
            else
            {
                return (GetRGB(255, 255, 0));
            }
        }


        // Convert hex string to an int
        static int HexStringToBase10Int(string hex)
        {
            int value = 0;
            try
            {
                value = Convert.ToInt32(hex, 16);
                       
            }
                catch  { 
                value = 0; }
            
            return value;
        }

        // Convert an hexadecimal string to a .NET Color object
        // See this link for hexadecimal color codes info: http://www.w3schools.com/html/html_colors.asp
        public static Color HexStringToColor(string hex)
        {
            // Every "#" is removed, not only a leading one; what remains must be exactly six
            // characters, so "#1A2B3C" gives (26,43,60) while "FFF" throws. A six-character string
            // with a bad pair, such as "GG0000", still succeeds with that component as 0.
            hex = hex.Replace("#", "");
            if (hex.Length != 6) throw new Exception(hex + " is not a valid 6-place hexadecimal color code.");

            string redPart = hex.Substring(0,2);
            string greenPart = hex.Substring(2,2);
            string bluePart = hex.Substring(4,2);

            // Color.FromArgb with three arguments sets alpha to 255, so the result is fully
            // opaque.
            return Color.FromArgb(HexStringToBase10Int(redPart), HexStringToBase10Int(greenPart), HexStringToBase10Int(bluePart));
        }


    }
}
