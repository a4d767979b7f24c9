using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace WelneLix.Tests
{
    /// <summary>
    /// The program's window on a UI thread of its own, started as Program.Main starts it. Members
    /// are reached by name; the message boxes a job shows are answered, and their texts kept.
    /// </summary>
    public sealed class App : IDisposable
    {
        public MainWindow Window;
        // The installation folder the run writes its logs to
        public readonly Folder Home = new Folder();
        public readonly List<string> Boxes = new List<string>();
        // Decides how an open dialog is answered; the default presses its OK (Save, Open) button
        public Action<Form> Answer = Ok;
        private readonly System.Threading.Timer watcher;
        // One UI thread for every window the tests open, as the program has one
        private static Form host;
        // What the UI thread's messages threw. Mono closes every window at one nothing handles;
        // its own painting, racing the program's worker threads that change controls, can throw,
        // and that is let pass: any other fails the test
        private static readonly List<Exception> uiErrors = new List<Exception>();

        public App()
        {
            lock (typeof(App))
            {
                if (host == null)
                {
                    ManualResetEvent ready = new ManualResetEvent(false);
                    Thread ui = new Thread(() =>
                    {
                        Application.ThreadException += (s, e) =>
                        {
                            if (!e.Exception.StackTrace.Contains("WmPaint"))
                                lock (uiErrors)
                                    uiErrors.Add(e.Exception);
                        };
                        host = new Form { ShowInTaskbar = false, Opacity = 0 };
                        host.Shown += (s, e) => ready.Set();
                        Application.Run(host);
                    });
                    ui.SetApartmentState(ApartmentState.STA);
                    ui.IsBackground = true;
                    ui.Start();
                    ready.WaitOne(30000);
                }
            }
            ManualResetEvent shown = new ManualResetEvent(false);
            host.Invoke(new Action(() =>
            {
                Window = new MainWindow();
                Window.Shown += (s, e) => shown.Set();
                Window.Show();
            }));
            Assert.True(shown.WaitOne(30000), "the window did not open");
            this["strInstallationPath"] = Home.Path;
            watcher = new System.Threading.Timer(_ => AnswerDialogs(), null, 300, 300);
        }

        private void AnswerDialogs()
        {
            foreach (Form form in Application.OpenForms.Cast<Form>().ToArray())
            {
                if (form == Window || form == host || !form.Visible || !form.Modal)
                    continue;
                try
                {
                    form.Invoke(new Action(() =>
                    {
                        FieldInfo text = form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                        lock (Boxes)
                            Boxes.Add(text != null ? (string)text.GetValue(form) : form.Text);
                        Answer(form);
                    }));
                }
                catch { }
            }
        }

        public static void Ok(Form form)
        {
            Button ok = Find<Button>(form, b => new[] { "OK", "Save", "Open" }.Contains(b.Text.Replace("&", "")));
            if (ok != null)
                ok.PerformClick();
            else
                form.Close();
        }

        // The first control below c of type T that fits
        public static T Find<T>(Control c, Func<T, bool> fits) where T : Control
        {
            foreach (Control child in c.Controls)
            {
                T found = child is T t && fits(t) ? t : Find(child, fits);
                if (found != null)
                    return found;
            }
            return null;
        }

        public T Ui<T>(Func<T> f)
        {
            return (T)Window.Invoke(f);
        }

        public void Ui(Action f)
        {
            Window.Invoke(f);
        }

        private static MemberInfo Member(string name)
        {
            return typeof(MainWindow).GetMember(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).First();
        }

        // A field, property or control of the window, read on the UI thread
        public object this[string name]
        {
            get
            {
                return Ui(() =>
                {
                    MemberInfo m = Member(name);
                    return m is FieldInfo f ? f.GetValue(Window) : ((PropertyInfo)m).GetValue(Window);
                });
            }
            set
            {
                Ui(() =>
                {
                    MemberInfo m = Member(name);
                    if (m is FieldInfo f)
                        f.SetValue(Window, value);
                    else
                        ((PropertyInfo)m).SetValue(Window, value);
                });
            }
        }

        public T Control<T>(string name) where T : class
        {
            return (T)this[name];
        }

        // Runs a member of the window on the UI thread, as its control's event would
        public object Call(string method, params object[] args)
        {
            return Ui(() => Invoke(method, args));
        }

        // Runs a member of the window on the calling thread, as the program's worker thread does
        public object CallHere(string method, params object[] args)
        {
            return Invoke(method, args);
        }

        private object Invoke(string method, object[] args)
        {
            MethodInfo m = typeof(MainWindow).GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)
                .First(x => x.Name == method && x.GetParameters().Length == args.Length);
            try
            {
                return m.Invoke(m.IsStatic ? null : Window, args);
            }
            catch (TargetInvocationException ex)
            {
                throw ex.InnerException;
            }
        }

        // Waits until the run started from the form (its worker and its thread) has ended
        public void WaitForRun(int seconds = 120)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            int idle = 0;
            while (idle < 6)
            {
                if (DateTime.Now > end)
                    throw new TimeoutException("the run did not end; open: " + string.Join(", ", Application.OpenForms.Cast<Form>().Select(f => f.GetType().Name + "/" + f.Text + "/" + f.Visible + "/" + f.Modal)) + " boxes: " + BoxText);
                Thread.Sleep(250);
                Thread run = (Thread)this["migrationThread"];
                bool busy = Ui(() => Control<System.ComponentModel.BackgroundWorker>("backgroundWorker1").IsBusy) || (run != null && run.IsAlive);
                idle = busy ? 0 : idle + 1;
            }
        }

        // Picks the source folder as the Browse button does, ticks it (and the sub-folders the tree
        // shows under it) and presses Start; the run goes on
        public void StartRun(string source)
        {
            Ui(() =>
            {
                Control<TextBox>("tbPST").Text = source;
                CallHere("selectFolder_Click");
                TreeNode node = Control<TreeView>("tvSource").Nodes[0].Nodes[0];
                node.Expand();
                node.Checked = true;
                Control<Button>("btnStart").PerformClick();
            });
        }

        // Gives the type list back the entries the licence check removed, as a licensed copy has
        // them, and picks a type: the tests of those jobs begin behind the check
        public void PickType(int index)
        {
            Ui(() =>
            {
                ComboBox types = Control<ComboBox>("cmbConversionType");
                while (types.Items.Count < 28)
                    types.Items.Add("type " + types.Items.Count);
                types.SelectedIndex = index;
            });
        }

        public string BoxText
        {
            get { lock (Boxes) return string.Join("\n", Boxes); }
        }

        public void Dispose()
        {
            watcher.Dispose();
            try
            {
                Ui(() => Window.Close());
            }
            catch { }
            Home.Dispose();
            lock (uiErrors)
            {
                Exception[] errors = uiErrors.ToArray();
                uiErrors.Clear();
                if (errors.Length > 0)
                    throw new AggregateException("the UI thread threw", errors);
            }
        }
    }

    /// <summary>A temporary folder, named with backslashes as the program names paths.</summary>
    public sealed class Folder : IDisposable
    {
        public readonly string Path;

        public Folder()
        {
            Path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "wlx" + Guid.NewGuid().ToString("N").Substring(0, 8));
            Directory.CreateDirectory(Path);
            Path = Path.Replace('/', '\\');
        }

        public string this[string relative]
        {
            get { return Path + "\\" + relative; }
        }

        // Writes a file below the folder, making its folders
        public string Write(string relative, string text)
        {
            string file = this[relative];
            Directory.CreateDirectory(file.Substring(0, file.LastIndexOf('\\')));
            File.WriteAllText(file, text);
            return file;
        }

        public void Dispose()
        {
            try
            {
                Directory.Delete(Path, true);
            }
            catch { }
        }
    }
}
