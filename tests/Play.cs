using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

// The game's scenes share singletons: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace RenreRa.Tests
{
    /// <summary>
    /// Starts the game as MainProc does and plays it frame by frame, with keys fed to KeyProc as
    /// MainFormProc.Update_EveKey feeds them.
    /// </summary>
    public sealed class Play : IDisposable
    {
        public readonly MainFormProc Form;
        public readonly ConstProc Const = ConstProc.Create;
        public readonly KeyProc Key = KeyProc.Create;

        // A message box that a wrong turn opens (the close question, a refused replay) is closed
        // after a while, so that the test fails instead of waiting for an answer.
        private readonly Timer Boxes = new Timer { Interval = 3000 };

        public Play(bool keepSave = false)
        {
            Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);
            if (!keepSave) { File.Delete(DEF.SAVE_FILE); }
            Form = new MainFormProc();
            Form.Show();
            Boxes.Tick += (s, e) => CloseBox();
            Boxes.Start();
            Form.Loading();
        }

        /// <summary>One frame: MainProc's Meas then View.</summary>
        public void Frame()
        {
            Form.Meas();
            Form.View();
        }

        public void Frames(int n)
        {
            for (int i = 0; i < n; i++) { Frame(); }
        }

        /// <summary>Plays frames until the condition holds; false when it never does.</summary>
        public bool Until(Func<bool> done, int max = 600)
        {
            for (int i = 0; i < max; i++)
            {
                if (done()) { return true; }
                Frame();
            }
            return done();
        }

        public void Hold(int key, bool down) { Key.Set_EveKey(key, down); }

        /// <summary>A key down for one frame, then up for one.</summary>
        public void Press(int key)
        {
            Hold(key, true);
            Frame();
            Hold(key, false);
            Frame();
        }

        /// <summary>Switches to a scene as the other scenes do, and plays the frame that makes it.</summary>
        public void Enter(int state, int sub)
        {
            Const.Set_GameState(state);
            Const.Set_GameSub(sub);
            Frame();
        }

        /// <summary>Closes a message box open over the game; returns its caption, or null when none is.</summary>
        public static string CloseBox()
        {
            Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => !(f is MainFormProc));
            if (box == null) { return null; }
            box.Close();
            return box.Text;
        }

        /// <summary>The frame that MainFormProc last put on its canvas.</summary>
        public Bitmap Shown()
        {
            return (Bitmap)((PictureBox)Form.Controls[0]).Image;
        }

        public bool At(int state, int sub)
        {
            return Const.Get_GameState() == state && Const.Get_GameSub() == sub && !Const.Check_GameState();
        }

        public void Dispose()
        {
            Boxes.Dispose();
            Key.Reset_EveKey();
            Form.Dispose();
            File.Delete(DEF.SAVE_FILE);
        }
    }
}
