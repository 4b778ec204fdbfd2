using System;
using System.IO;
using WindowsShortcutFactory;
using System.Reflection;

namespace DisinstallaLauncherPrecedente
{
    /// <summary>
    /// Classe statica helper per gestire i collegamenti        
    /// </summary>
    public static class CShortcutHelper
    {
        /// <summary>
        /// Questa funzione crea uno shortcut sul desktop
        /// </summary>
        public static CResult CreaShortcutSuDesktop(string pTitolo, string pPathExeToLaunch, string pPathIco)
        {
            // Every exception becomes a CErrorResult, so callers always get a result object and
            // this method never throws.
            try
            {
                // Definizione dei percorsi
                string exePath = Assembly.GetExecutingAssembly().Location;
                string workingDirectory = Path.GetDirectoryName(exePath);
                // The path is wrapped in quotes so a path containing spaces reaches the launcher
                // as a single value after --SoftwarePathToLaunch.
                string arguments = $"--SoftwarePathToLaunch \"{pPathExeToLaunch}\"";
                string desktopPath = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
                // This is only the file name; it is joined with the desktop folder at each save,
                // so pTitolo must be usable as a file name.
                string shortcutPath = $"{pTitolo}.lnk";

                // Creazione dello shortcut con WindowsShortcutFactory
                var shortcut = new WindowsShortcut
                {
                    Path = $"\"{exePath}\"",
                    Description = pTitolo,
                    WorkingDirectory = workingDirectory,
                    Arguments = arguments,
                    IconLocation = "shell32.dll,0", // Usa un'icona predefinita temporanea
                };
                // The first save uses the shell32 icon, so the link exists even when no custom
                // icon is supplied.
                shortcut.Save(Path.Combine(desktopPath, shortcutPath));

                // With a null or empty icon path the shell32 icon stays; otherwise the same file
                // is saved again with the custom icon.
                if (!string.IsNullOrEmpty(pPathIco))
                {
                    shortcut.IconLocation = pPathIco;
                    shortcut.Save(Path.Combine(desktopPath, shortcutPath));
                }

                // Salva il collegamento
                shortcut.Save(Path.Combine(desktopPath, shortcutPath));

                return new CSuccessResult();
            }
            catch (Exception ex)
            {
                return new CErrorResult($"Si è verificato un errore imprevisto in 'CreaShortcutSuDesktop', dettaglio:{ex}");
            }
        }

        /// <summary>
        /// Questa funzione elimina lo shortcut dal desktop
        /// </summary>
        public static CResult<bool> EliminaShortcutSuDesktop(string pLinkPath, string pPathGestionale)
        {
            try
            {
                // Apri il collegamento
                var getShortcutResult = LeggiShortcut(pLinkPath);
                // A missing or unreadable link is reported as an error and nothing is deleted.
                if (getShortcutResult.Failure)
                {
                    return new CErrorResult<bool>($"Errore durante la lettura del collegamento '{pLinkPath}', dettaglio: {getShortcutResult.GetMessage()}");
                }

                var shortcut = getShortcutResult.Data;

                // This is a case-sensitive substring match on the arguments; links that do not
                // match are left alone and the result is still true.
                if (shortcut.Arguments.Contains(pPathGestionale)) File.Delete(pLinkPath);

                return new CSuccessResult<bool>(true);
            }
            catch (Exception ex)
            {
                return new CErrorResult<bool>($"Si è verificato un errore imprevisto in 'CreaShortcutSuDesktop', dettaglio:{ex}");
            }
        }

        /// <summary>
        /// Elimina tutti i file di tipo .lnk sul desktop dell'utente corrente
        /// </summary>
        public static CResult<bool> EliminaTuttiCollegamentoSuDesktop(string pPathMatch)
        {
            try
            {
                // This is the Desktop of the user running the process only, not of other profiles.
                DirectoryInfo directory = new DirectoryInfo(Environment.GetFolderPath(Environment.SpecialFolder.Desktop));
                // The result of each call is ignored, so one failing link does not stop the loop
                // and the method still returns true.
                foreach (FileInfo file in directory.GetFiles("*.lnk")) EliminaShortcutSuDesktop(file.FullName, pPathMatch);
                return new CSuccessResult<bool>(true);
            }
            catch (Exception ex)
            {
                return new CErrorResult<bool>($"Errore imprevisto in EliminaTuttiCollegamentoSuDesktop: {ex}");
            }
        }

        /// <summary>
        /// 
        /// Per ogni utente nel sistema scansiona lo schermo, una volta trovato
        /// un link sta ad indicare che l'utente ha installato il programma e lo cambia con il 
        /// nuovo percorso.
        /// 
        /// <param name="userDirectory">Cartella dell'utente</param>
        /// <param name="pVecchioPath">Vecchia cartella di installazione</param>
        /// <param name="pNuovoPath">Nuova cartella di installazione</param>
        /// </summary>
        public static CResult<bool> CambiaCollegamentiVecchieInstallazioni(string userDirectory, string pVecchioPath, string pNuovoPath)
        {
            try
            {
                // The local profile Desktop is tried first, then OneDrive\Desktop.
                string desktopPath = Path.Combine(userDirectory, "Desktop");

                // Controlla se la cartella Desktop esiste nel profilo locale
                if (!Directory.Exists(desktopPath))
                {
                    desktopPath = Path.Combine(userDirectory, "OneDrive", "Desktop");

                    // Se ancora non esiste, restituisci un errore
                    if (!Directory.Exists(desktopPath))
                    {
                        // The message shows the OneDrive path because it was the last one tried.
                        return new CErrorResult<bool>($"Il percorso del desktop '{desktopPath}' non esiste.");
                    }
                }

                DirectoryInfo d = new(desktopPath);
                foreach (var file in d.GetFiles("*.lnk"))
                {
                    // Leggi il collegamento
                    var getShortcutResult = LeggiShortcut(file.FullName);
                    // The first unreadable link stops the scan; links already saved before it keep
                    // their new paths.
                    if (getShortcutResult.Failure)
                    {
                        return new CErrorResult<bool>($"Errore durante la lettura del collegamento '{file.FullName}', dettaglio: {getShortcutResult.GetMessage()}");
                    }

                    var shortcut = getShortcutResult.Data;

                    // Controlla se il collegamento punta al vecchio percorso
                    if (shortcut.WorkingDirectory.Contains(pVecchioPath))
                    {
                        // Modifica i percorsi e salva le modifiche
                        shortcut.WorkingDirectory = shortcut.WorkingDirectory.Replace(pVecchioPath, pNuovoPath);
                        // Only the path part of the icon location is rewritten and assigned back
                        // as a string.
                        shortcut.IconLocation = shortcut.IconLocation.Path.Replace(pVecchioPath, pNuovoPath);
                        shortcut.Path = shortcut.Path.Replace(pVecchioPath, pNuovoPath);

                        // Salva lo shortcut aggiornato
                        shortcut.Save(file.FullName);
                    }
                }
                return new CSuccessResult<bool>(true);
            }
            catch (Exception ex)
            {
                return new CErrorResult<bool>($"Errore imprevisto in CambiaCollegamentiVecchieInstallazioni: {ex}");
            }
        }

        /// <summary>
        /// Questa funzione carica l'oggetto WindowsShortcut
        /// </summary>
        public static CResult<WindowsShortcut> LeggiShortcut(string shortcutPath)
        {
            try
            {
                // A null, empty or missing path is rejected before Load is called.
                if (string.IsNullOrEmpty(shortcutPath) || !File.Exists(shortcutPath))
                {
                    return new CErrorResult<WindowsShortcut>($"Il file di collegamento '{shortcutPath}' non esiste.");
                }

                return new CSuccessResult<WindowsShortcut>(WindowsShortcut.Load(shortcutPath));
            }
            catch (Exception ex)
            {
                return new CErrorResult<WindowsShortcut>($"Si è verificato un errore imprevisto in 'LeggiShortcut', dettaglio: {ex}");
            }
        }
    }
}
