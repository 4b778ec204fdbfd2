/*
 * Tests the program's work on a made-up Users tree under a fresh temporary folder, with HOME
 * pointed at the user "mario". The constructor builds the tree and sets the environment, and
 * Dispose restores HOME and deletes the tree. Each test writes real .lnk files through
 * WindowsShortcut.Save or CShortcutHelper, runs the code under test, and reads the results back
 * through CShortcutHelper.LeggiShortcut. The program's Main is reached by reflection, so the tests
 * drive the same path as a command-line run.
 */
using System;
using System.IO;
using WindowsShortcutFactory;
using Xunit;

namespace DisinstallaLauncherPrecedente.Tests
{
    /// <summary>
    /// Prove dei lavori del programma su una cartella Users inventata; HOME punta all'utente "mario".
    /// Tutte in una sola classe, quindi in una sola collection eseguita un test alla volta.
    /// </summary>
    public class CDisinstallaLauncherTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own random root and
        /// none sees files left by another.
        /// </summary>
        private readonly string _radice = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        private readonly string _users;
        private readonly string _mario;
        /// <summary>
        /// Read at construction so Dispose can put back whatever HOME held before the test,
        /// including null.
        /// </summary>
        private readonly string _vecchiaHome = Environment.GetEnvironmentVariable("HOME");

        public CDisinstallaLauncherTests()
        {
            _users = Path.Combine(_radice, "Users");
            _mario = Path.Combine(_users, "mario");
            Directory.CreateDirectory(Path.Combine(_mario, "Desktop"));
            Environment.SetEnvironmentVariable("HOME", _mario);
            // Cleared so that HOME alone decides the desktop location, which the tests expect at
            // mario/Desktop.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", null);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("HOME", _vecchiaHome);
            Directory.Delete(_radice, true);
        }

        /// <summary>
        /// Builds a shortcut whose Path, WorkingDirectory and icon all sit under
        /// pCartellaProgramma. Matching and rewriting work on these fields, so the folder passed in
        /// decides which shortcuts count as belonging to an old install.
        /// </summary>
        private static string CreaCollegamento(string pCartella, string pNome, string pCartellaProgramma)
        {
            Directory.CreateDirectory(pCartella);
            string file = Path.Combine(pCartella, pNome);
            new WindowsShortcut
            {
                Path = Path.Combine(pCartellaProgramma, "app.exe"),
                WorkingDirectory = pCartellaProgramma,
                IconLocation = Path.Combine(pCartellaProgramma, "app.ico"),
            }.Save(file);
            return file;
        }

        /// <summary>
        /// Main takes one string[] argument, so the array is wrapped in object[]. With no
        /// arguments, params passes an empty array, which covers the missing-name case.
        /// </summary>
        private static void EseguiMain(params string[] pArgs) =>
            typeof(CShortcutHelper).Assembly.EntryPoint.Invoke(null, new object[] { pArgs });

        [Fact]
        public void Main_EliminaCartelleEAvvioEAggiornaIDesktop()
        {
            string luigi = Path.Combine(_users, "luigi");
            string startup = Path.Combine(luigi, "AppData", "Roaming", "Microsoft", "Windows", "Start Menu", "Programs", "Startup");
            string vecchiaMario = Path.Combine(_mario, "AppData", "Local", "MioLauncher");
            string vecchiaLuigi = Path.Combine(luigi, "AppData", "Local", "MioLauncher");
            Directory.CreateDirectory(Path.Combine(vecchiaMario, "bin"));
            Directory.CreateDirectory(vecchiaLuigi);
            // Luigi's startup shortcut points into his old folder, so it must go. Posta points
            // elsewhere and must stay.
            string avvio = CreaCollegamento(startup, "MioLauncher Avvio.lnk", vecchiaLuigi);
            string altroAvvio = CreaCollegamento(startup, "Posta.lnk", "/opt/posta");
            string gioco = CreaCollegamento(Path.Combine(_mario, "Desktop"), "Gioco.lnk", vecchiaMario);
            string altro = CreaCollegamento(Path.Combine(_mario, "Desktop"), "Altro.lnk", "/opt/altro");

            // "MioLauncher" is the folder name looked for under AppData/Local of every user, both
            // mario and luigi.
            EseguiMain("MioLauncher");

            Assert.False(Directory.Exists(vecchiaMario));
            Assert.False(Directory.Exists(vecchiaLuigi));
            Assert.False(File.Exists(avvio));
            Assert.True(File.Exists(altroAvvio));
            // The desktop shortcut that pointed into the deleted folder is kept but retargeted:
            // its folder becomes AppContext.BaseDirectory and its file name app.exe is kept.
            var aggiornato = CShortcutHelper.LeggiShortcut(gioco).Data;
            Assert.Equal(AppContext.BaseDirectory, aggiornato.WorkingDirectory);
            Assert.StartsWith(AppContext.BaseDirectory, aggiornato.Path);
            Assert.EndsWith("app.exe", aggiornato.Path);
            Assert.Equal("/opt/altro", CShortcutHelper.LeggiShortcut(altro).Data.WorkingDirectory);
        }

        [Fact]
        public void Main_SenzaArgomento_StampaErroreENonElimina()
        {
            string vecchia = Path.Combine(_mario, "AppData", "Local", "MioLauncher");
            Directory.CreateDirectory(vecchia);
            var uscita = new StringWriter();
            var vecchiaUscita = Console.Out;
            // Output is redirected to catch the error message. The finally block restores the
            // console even if Main throws.
            Console.SetOut(uscita);
            try
            {
                EseguiMain();
            }
            finally
            {
                Console.SetOut(vecchiaUscita);
            }

            Assert.Contains("Errore: specificare il nome della cartella da eliminare.", uscita.ToString());
            Assert.True(Directory.Exists(vecchia));
        }

        [Fact]
        public void CreaShortcutSuDesktop_LeggiShortcutRestituisceProgrammaArgomentiTitoloEIcona()
        {
            Assert.True(CShortcutHelper.CreaShortcutSuDesktop("Gioco", "/opt/gioco/gioco.exe", "/opt/gioco/gioco.ico").Success);
            Assert.True(CShortcutHelper.CreaShortcutSuDesktop("Predefinito", "/opt/gioco/gioco.exe", null).Success);

            var letto = CShortcutHelper.LeggiShortcut(Path.Combine(_mario, "Desktop", "Gioco.lnk"));
            Assert.True(letto.Success);
            // The shortcut launches this assembly, quoted, and passes the real program in
            // Arguments.
            Assert.Equal($"\"{typeof(CShortcutHelper).Assembly.Location}\"", letto.Data.Path);
            Assert.Equal("--SoftwarePathToLaunch \"/opt/gioco/gioco.exe\"", letto.Data.Arguments);
            Assert.Equal("Gioco", letto.Data.Description);
            Assert.Equal("/opt/gioco/gioco.ico", letto.Data.IconLocation.Path);
            // With a null icon, the shortcut gets the default "shell32.dll,0".
            Assert.Equal("shell32.dll,0", CShortcutHelper.LeggiShortcut(Path.Combine(_mario, "Desktop", "Predefinito.lnk")).Data.IconLocation.Path);
        }

        [Fact]
        public void EliminaTuttiCollegamentoSuDesktop_EliminaSoloQuelliCheCorrispondono()
        {
            CShortcutHelper.CreaShortcutSuDesktop("Gioco", "/opt/gioco/gioco.exe", null);
            CShortcutHelper.CreaShortcutSuDesktop("Posta", "/opt/posta/posta.exe", null);

            // Only shortcuts tied to /opt/gioco are removed, and Posta.lnk survives.
            Assert.True(CShortcutHelper.EliminaTuttiCollegamentoSuDesktop("/opt/gioco").Success);

            Assert.False(File.Exists(Path.Combine(_mario, "Desktop", "Gioco.lnk")));
            Assert.True(File.Exists(Path.Combine(_mario, "Desktop", "Posta.lnk")));
        }

        [Fact]
        public void CambiaCollegamentiVecchieInstallazioni_UsaOneDriveOppureRispondeErrore()
        {
            string utente = Path.Combine(_users, "anna");
            // Anna has only OneDrive/Desktop, so the shortcut must be found there. The prefix
            // "/vecchia" becomes "/nuova", for example "/vecchia/Gioco/app.exe" becomes
            // "/nuova/Gioco/app.exe".
            string collegamento = CreaCollegamento(Path.Combine(utente, "OneDrive", "Desktop"), "Gioco.lnk", "/vecchia/Gioco");

            Assert.True(CShortcutHelper.CambiaCollegamentiVecchieInstallazioni(utente, "/vecchia", "/nuova").Success);
            var aggiornato = CShortcutHelper.LeggiShortcut(collegamento).Data;
            Assert.Equal("/nuova/Gioco", aggiornato.WorkingDirectory);
            Assert.Equal("/nuova/Gioco/app.exe", aggiornato.Path);
            Assert.Equal("/nuova/Gioco/app.ico", aggiornato.IconLocation.Path);

            // The user folder "vuoto" was never created, and the call must report Failure instead
            // of throwing.
            Assert.True(CShortcutHelper.CambiaCollegamentiVecchieInstallazioni(Path.Combine(_users, "vuoto"), "/vecchia", "/nuova").Failure);
        }

        [Fact]
        public void LeggiShortcutEEliminaShortcut_RispondonoErrorePerPercorsoMancanteOFileNonCollegamento()
        {
            string testo = Path.Combine(_mario, "Desktop", "NonCollegamento.lnk");
            // This text does not begin with the 0x4C header, so WindowsShortcut.Load throws
            // InvalidDataException, which LeggiShortcut must turn into Failure.
            File.WriteAllText(testo, "non sono un collegamento");

            Assert.True(CShortcutHelper.LeggiShortcut("").Failure);
            Assert.True(CShortcutHelper.LeggiShortcut(Path.Combine(_mario, "Manca.lnk")).Failure);
            Assert.True(CShortcutHelper.LeggiShortcut(testo).Failure);
            Assert.True(CShortcutHelper.EliminaShortcutSuDesktop(Path.Combine(_mario, "Manca.lnk"), "/opt").Failure);
            Assert.True(CShortcutHelper.EliminaShortcutSuDesktop(testo, "").Failure);
            // The failed delete must leave the non-shortcut file in place.
            Assert.True(File.Exists(testo));
        }
    }
}
