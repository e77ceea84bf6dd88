using System;
using System.IO;
using System.Threading;
using System.Drawing;
using System.Drawing.Imaging;
using Xunit;

namespace DragonWorld.Tests
{
    public class VideoBgTests
    {
        const int W=16, H=12;

        static string Dir()
        {
            var d=Path.Combine(Path.GetTempPath(),"dwtest"+Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(d);
            return d;
        }

        // frame in tinta unita, più piccolo della finestra
        static void Frame(string dir, string name, Color c)
        {
            using(var b=new Bitmap(8,6))
            {
                using(var g=Graphics.FromImage(b)) g.Clear(c);
                b.Save(Path.Combine(dir,name),ImageFormat.Jpeg);
            }
        }

        // true quando Draw copre la bitmap W x H con il colore c, entro ms millisecondi; il bordo di
        // un pixel resta fuori: ingrandendo, il bilineare lo sfuma con l'esterno
        static bool Shows(VideoBg v, Color c, int ms)
        {
            var end=DateTime.Now.AddMilliseconds(ms);
            using(var b=new Bitmap(W,H))
            using(var g=Graphics.FromImage(b))
                do {
                    g.Clear(Color.Black);
                    bool all=v.Draw(g);
                    for(int y=1;y<H-1 && all;y++) for(int x=1;x<W-1 && all;x++){
                        var p=b.GetPixel(x,y);
                        all=Math.Abs(p.R-c.R)<12 && Math.Abs(p.G-c.G)<12 && Math.Abs(p.B-c.B)<12;
                    }
                    if(all) return true;
                    Thread.Sleep(10);
                } while(DateTime.Now<end);
            return false;
        }

        [Fact]
        public void LoopsScaledFramesAndPassesOverBadOnes()
        {
            var d=Dir();
            Frame(d,"f01.jpg",Color.Red); Frame(d,"f02.jpg",Color.Lime);
            File.WriteAllText(Path.Combine(d,"f03.jpg"),"non un jpeg");
            Frame(d,"f04.jpg",Color.Blue);
            var v=new VideoBg(d,W,H,25);
            try
            {
                // 0.21 s a 25 fps: frame 5, che fa il giro sui 4 file e torna al secondo
                v.Want(0.21);
                Assert.True(Shows(v,Color.Lime,5000));
                // f03 non è un'immagine: resta il frame di prima, e il seguente si vede ancora
                v.Want(0.09); Thread.Sleep(300);
                Assert.True(Shows(v,Color.Lime,0));
                v.Want(0.13);
                Assert.True(Shows(v,Color.Blue,5000));
            }
            finally { v.Stop(); Directory.Delete(d,true); }
        }

        [Fact]
        public void NoFramesThrows()
        {
            var d=Dir();
            File.WriteAllText(Path.Combine(d,"a.jpg"),"");
            Assert.Throws<Exception>(()=>new VideoBg(d,W,H,25));
            Directory.Delete(d,true);
            Assert.Throws<Exception>(()=>new VideoBg(d,W,H,25));
        }
    }
}
