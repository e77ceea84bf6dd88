using System;
using System.IO;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

namespace DragonWorld
{
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            Sfx.Init();
            // cartella dei frame: il primo argomento, o 'video' accanto all'exe
            Application.Run(new MainForm(args.Length>0 ? args[0] : Path.Combine(Application.StartupPath,"video")));
        }
    }

    /// <summary>
    /// Main window: the video background behind a volume bar and the "Gioca" button.
    /// </summary>
    class MainForm : Form
    {
        VideoBg bg;

        public MainForm(string dir)
        {
            // VideoBg scala ogni frame alla misura data: la finestra non cambia misura.
            Text="DragonWorld"; ClientSize=new Size(800,450); DoubleBuffered=true;
            FormBorderStyle=FormBorderStyle.FixedSingle; MaximizeBox=false;
            var vol=new TrackBar{Maximum=100, Value=80, Location=new Point(20,395), Width=200};
            vol.ValueChanged+=(s,e)=>Sfx.Play("click",vol.Value);
            var btn=new Button{Text="Gioca", Location=new Point(680,400), Size=new Size(100,30)};
            btn.MouseEnter+=(s,e)=>Sfx.Play("hover",vol.Value);
            btn.Click+=(s,e)=>Sfx.Play("play",vol.Value);
            Controls.Add(vol); Controls.Add(btn);
            try { bg=new VideoBg(dir,ClientSize.Width,ClientSize.Height,25); }
            catch(Exception ex) { Text+=" - "+ex.Message; return; }
            var sw=Stopwatch.StartNew();
            var tm=new Timer{Interval=15};
            tm.Tick+=(s,e)=>{ bg.Want(sw.Elapsed.TotalSeconds); Invalidate(); };
            tm.Start();
            FormClosed+=(s,e)=>{ tm.Stop(); bg.Stop(); };
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            if(bg==null || !bg.Draw(e.Graphics)) e.Graphics.Clear(Color.Black);
            base.OnPaint(e);
        }
    }
}
