/*
 * Shows an image-sequence video by turning a requested time into a frame index and decoding that
 * frame on a background thread. Want sets the target, the loop decodes it into a spare bitmap and
 * swaps it in as the front frame under a lock, and Draw paints the current front. The two bitmaps
 * trade roles so each decode reuses the old front.
 */
using System;
using System.IO;
using System.Threading;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;

namespace DragonWorld
{
    class VideoBg
    {
        string[] files; int w,h; double fps;
        Bitmap front, back;
        readonly object lk = new object();
        volatile int want;
        int frontIdx = -1;
        volatile bool run = true;

        public VideoBg(string dir, int w, int h, double fps)
        {
            this.w=w; this.h=h; this.fps=fps;
            files = Directory.Exists(dir) ? Directory.GetFiles(dir, "f*.jpg") : new string[0];
            Array.Sort(files, StringComparer.OrdinalIgnoreCase);
            if (files.Length == 0) throw new Exception("niente video");
            var th=new Thread(Loop); th.IsBackground=true; th.Priority=ThreadPriority.BelowNormal; th.Start();
        }

        public void Want(double seconds)
        {
            // Wraps past the end: at 25 fps with 50 files, 2.5 seconds gives 62, which becomes
            // frame 12.
            want = (int)(seconds*fps) % files.Length;
        }

        public void Stop() { run=false; }

        void Loop()
        {
            while(run)
            {
                int idx = want;
                // The wanted frame is already shown, so poll again shortly instead of decoding it
                // twice.
                if (idx==frontIdx) { Thread.Sleep(4); continue; }
                Bitmap nb=null;
                try
                {
                    using(var fs=new FileStream(files[idx],FileMode.Open,FileAccess.Read,FileShare.Read))
                    using(var src=new Bitmap(fs))
                    {
                        // riusa o crea back dello stesso formato
                        nb = back ?? new Bitmap(w,h,PixelFormat.Format32bppPArgb);
                        using(var gg=Graphics.FromImage(nb))
                        {
                            // SourceCopy replaces the reused buffer's old pixels instead of
                            // blending over them.
                            gg.CompositingMode=CompositingMode.SourceCopy;
                            gg.InterpolationMode=InterpolationMode.Bilinear;
                            if (src.Width==w && src.Height==h)
                                gg.DrawImageUnscaled(src,0,0);
                            else
                                gg.DrawImage(src,0,0,w,h);
                        }
                    }
                }
                catch { Thread.Sleep(20); frontIdx=idx; continue; }

                lock(lk)
                {
                    // Draw reads only front, so the buffer filled outside the lock is never the
                    // one being painted.
                    back=front; front=nb; frontIdx=idx;
                }
            }
        }

        // disegna il frame corrente. 'true' se disegnato.
        public bool Draw(Graphics g)
        {
            lock(lk)
            {
                // False until the first frame has been decoded.
                if (front==null) return false;
                g.DrawImageUnscaled(front,0,0);
                return true;
            }
        }
    }
}
