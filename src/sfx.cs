/*
 * Builds a few short sound effects once as 16-bit mono sample arrays at 44100 Hz, then plays them
 * on request. Init must run first, or Play finds no names and stays silent. Play scales the
 * samples by a 0 to 100 volume, wraps them in an in-memory WAV header and hands them to one shared
 * SoundPlayer, disposing the previous one.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Media;

namespace DragonWorld
{
    static class Sfx
    {
        static readonly Dictionary<string,short[]> sounds = new Dictionary<string,short[]>();
        const int Rate=44100;
        static SoundPlayer player;

        public static void Init()
        {
            // hover: piccolo ping
            sounds["hover"] = Synth(0.07, (t,i)=> Math.Sin(2*Math.PI*2400*t)*Math.Exp(-t*60)*0.12);
            // click: tock
            sounds["click"] = Synth(0.45, (t,i)=> (Math.Sin(2*Math.PI*1318.5*t)*0.5 + Math.Sin(2*Math.PI*1975.5*t)*0.3 + Math.Sin(2*Math.PI*2637*t)*0.15*Math.Exp(-t*20))*Math.Exp(-t*9)*0.32);
            // play: arpeggio magico
            var rnd=new Random(3);
            // Five notes start 0.07 s apart with amplitudes falling from 0.22 to 0.14; the noise
            // uses a fixed-seed generator and is heard only in the first 0.6 s.
            sounds["play"] = Synth(1.6, (t,i)=> {
                double v=0;
                double[] notes={523.25,659.25,783.99,1046.5,1318.5};
                for(int k=0;k<notes.Length;k++){
                    double st=k*0.07;
                    if(t>st) v+= Math.Sin(2*Math.PI*notes[k]*(t-st)) * Math.Exp(-(t-st)*2.4) * (0.22-k*0.02);
                }
                // sparkle di fondo
                double spark=(rnd.NextDouble()*2-1)*Math.Sin(Math.PI*Math.Min(1,t/0.6))*0.08*(t<0.6?1:0);
                return (v+spark)*0.55;
            });
        }

        static short[] Synth(double dur, Func<double,int,double> f)
        {
            // For 0.07 s this gives 3087 samples.
            int n=(int)(dur*Rate);
            var b=new short[n];
            for(int i=0;i<n;i++){
                double t=i/(double)Rate;
                // fade ai bordi
                double env=Math.Min(1, i/60.0);
                double v=f(t,i)*env;
                b[i]=(short)Math.Max(-32767,Math.Min(32767,v*32767));
            }
            return b;
        }

        public static void Play(string name, int volume)
        {
            if(volume<=0) return;
            short[] src;
            if(!sounds.TryGetValue(name,out src)) return;
            try
            {
                double vol=volume/100.0;
                var ms=new MemoryStream();
                var bw=new BinaryWriter(ms);
                int dataLen=src.Length*2;
                // The RIFF size is the 36 header bytes after this field plus the sample bytes.
                bw.Write(Encoding.ASCII.GetBytes("RIFF")); bw.Write(36+dataLen);
                bw.Write(Encoding.ASCII.GetBytes("WAVEfmt ")); bw.Write(16);
                // Format 1 (PCM), one channel, byte rate Rate times 2, block align 2, 16 bits per
                // sample.
                bw.Write((short)1); bw.Write((short)1); bw.Write(Rate); bw.Write(Rate*2); bw.Write((short)2); bw.Write((short)16);
                bw.Write(Encoding.ASCII.GetBytes("data")); bw.Write(dataLen);
                for(int i=0;i<src.Length;i++) bw.Write((short)(src[i]*vol));
                ms.Position=0;
                if(player!=null) player.Dispose();
                player=new SoundPlayer(ms);
                player.Play();
            }
            catch{}
        }
    }
}
