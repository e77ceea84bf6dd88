/*
 * Checks the sounds Sfx builds by reading its private static SoundPlayer through reflection and
 * unpacking the WAV bytes held in that player's MemoryStream.
 */
using System;
using System.IO;
using System.Text;
using System.Media;
using System.Reflection;
using Xunit;

namespace DragonWorld.Tests
{
    public class SfxTests
    {
        /// <summary>
        /// The field is looked up by name, so renaming it breaks every test here.
        /// </summary>
        static readonly FieldInfo playerField=typeof(Sfx).GetField("player",BindingFlags.NonPublic|BindingFlags.Static);
        static SoundPlayer Player() { return (SoundPlayer)playerField.GetValue(null); }
        // il WAV che Play ha dato all'ultimo SoundPlayer
        static byte[] Wav() { return ((MemoryStream)Player().Stream).ToArray(); }

        /// <summary>
        /// xUnit creates a new instance for each fact, so Sfx.Init runs before every test.
        /// </summary>
        public SfxTests() { Sfx.Init(); }

        [Fact]
        public void HoverIsPcmWav()
        {
            Sfx.Play("hover",100);
            var b=Wav();
            // 0.07 s at 44100 Hz is 3087 samples, and at two bytes each that gives 6174 data
            // bytes.
            int n=(int)(0.07*44100), data=n*2;
            Assert.Equal("RIFF",Encoding.ASCII.GetString(b,0,4));
            Assert.Equal(36+data,BitConverter.ToInt32(b,4));
            Assert.Equal("WAVEfmt ",Encoding.ASCII.GetString(b,8,8));
            Assert.Equal(16,BitConverter.ToInt32(b,16));
            Assert.Equal(1,BitConverter.ToInt16(b,20));
            Assert.Equal(1,BitConverter.ToInt16(b,22));
            Assert.Equal(44100,BitConverter.ToInt32(b,24));
            // The byte rate is 44100 samples times 2 bytes, because the sound is one 16-bit
            // channel.
            Assert.Equal(88200,BitConverter.ToInt32(b,28));
            Assert.Equal(2,BitConverter.ToInt16(b,32));
            Assert.Equal(16,BitConverter.ToInt16(b,34));
            Assert.Equal("data",Encoding.ASCII.GetString(b,36,4));
            Assert.Equal(data,BitConverter.ToInt32(b,40));
            Assert.Equal(44+data,b.Length);
            // fade-in: il primo campione è muto, il secondo a 1/60 (senza, circa 1300)
            Assert.Equal(0,BitConverter.ToInt16(b,44));
            Assert.InRange(BitConverter.ToInt16(b,46),(short)-60,(short)60);
        }

        [Fact]
        public void VolumeScalesAndZeroOrUnknownPlaysNothing()
        {
            Sfx.Play("hover",100); var full=Wav();
            Sfx.Play("hover",50); var half=Wav();
            Assert.Equal(full.Length,half.Length);
            bool sound=false;
            for(int i=44;i<full.Length;i+=2){
                short f=BitConverter.ToInt16(full,i);
                // The cast truncates toward zero, so 3 becomes 1 and -1 becomes 0.
                Assert.Equal((short)(f*0.5),BitConverter.ToInt16(half,i));
                sound|=f!=0;
            }
            Assert.True(sound);
            var p=Player();
            // Volume zero and an unknown name must both leave the stored player unchanged.
            Sfx.Play("hover",0); Sfx.Play("nessuno",100);
            Assert.Same(p,Player());
        }
    }
}
