using System;
using System.IO;

namespace DisinstallaLauncherPrecedente
{
    internal class Program
    {
        static void Main(string[] args)
        {
            Console.Title = "Disinstalla Launcher Precedente";
            Logga("========================================", ConsoleColor.Cyan);
            Logga("   Disinstalla Launcher Precedente", ConsoleColor.Cyan);
            Logga("========================================", ConsoleColor.Cyan);

            // The first argument is the folder name under AppData\Local; without it nothing is
            // deleted.
            if (args.Length == 0 || string.IsNullOrWhiteSpace(args[0]))
            {
                Logga("Errore: specificare il nome della cartella da eliminare.", ConsoleColor.Red);
                return;
            }

            string folderName = args[0];

            // Qui andrà solo la prima directory ricorsiva che è "Users"
            // E' stata fatta per generalizzare il codice nel caso in cui andasse settato un utente diverso da quello in uso
            string usersDirectory = Path.GetDirectoryName(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile));


            // E' impossibile staticamente accedere alla cartella senza sapere il nome dell'utente che ha effettuato l'accesso,
            // correntemente usavamo il metodo Environment.UserName che però per l'introduzione di Azure, restituisce un nome
            // diverso (con lo stesso percoroso), per questo si scansionano tutte le cartelle utente presenti.

            string pathAppData = Path.Combine("AppData", "Local", folderName);
            // This is the folder of the running executable. It is used as the new installation
            // path when shortcuts are rewritten.
            string pathArgument = AppContext.BaseDirectory;



            // An exception that escapes here ends the scan of all remaining user folders, not just
            // the current one.
            try
            {
                // usersDirectory is the parent of the current profile, for example C:\Users\<name>
                // gives C:\Users, so every profile folder under it is visited.
                foreach (var userPath in Directory.GetDirectories(usersDirectory)) // Scorro la directory C:\\Users e le singole Cartelle
                {
                    // Elimino i vecchi collegamenti di Startup
                    EliminaVecchioStartupAutomatico(folderName, usersDirectory);

                    // Aggiungo i percorsi di installazione belli
                    string path = Path.Combine(userPath, pathAppData);


                    // Esecuzione sulla cartella trovata nel ciclo
                    if (Directory.Exists(path))
                    {
                        Logga("Eliminazione della cartella: " + path, ConsoleColor.Yellow);

                        bool success = false;
                        // This loop runs at most once. A successful delete ends it, and both
                        // handled exceptions break out of it. Any other exception goes to the
                        // outer catch.
                        while (!success)
                        {
                            try
                            {
                                Directory.Delete(path, true); // Eliminazione ricorsiva
                                Logga("Eliminazione completata.", ConsoleColor.Green);
                                success = true;
                            }
                            catch (IOException)
                            {
                                // Controlliamo se l'errore il file è lockato
                                Logga($"Errore: alcuni file nella cartella {path} sono in uso.", ConsoleColor.Red);
                                Logga("Si prega di terminare i processi che utilizzano questi file e riprovare.", ConsoleColor.Red);
                                break;
                            }
                            catch (UnauthorizedAccessException)
                            {
                                // Accesso negato alla cartella
                                Logga($"Errore: accesso non autorizzato alla cartella {path}.", ConsoleColor.Red);
                                Logga("Si prega di terminare i processi che utilizzano questi file e riprovare.", ConsoleColor.Red);
                                break;
                            }
                        }

                        // These lines are logged whether or not the deletion succeeded. Shortcuts
                        // are rewritten only when success is true, and their result is ignored.
                        Logga("Cartella old: " + path, ConsoleColor.Yellow);
                        Logga("Cartella dst: " + pathArgument, ConsoleColor.Yellow);

                        // Se la cartella e i files sono stati eliminati correttamente, modifico tutti i collegamenti
                        // che trovo nei desktop degli utenti.
                        if (success) CShortcutHelper.CambiaCollegamentiVecchieInstallazioni(userPath, path, pathArgument);
                    }

                }
            }
            catch (Exception ex)
            {
                Logga("Errore durante l'eliminazione delle cartelle: " + ex.Message, ConsoleColor.Red);
            }

            Logga("========================================", ConsoleColor.Cyan);
            Logga("   Operazione completata", ConsoleColor.Cyan);
            Logga("========================================", ConsoleColor.Cyan);
        }

        /// <summary>
        /// The color is reset after each line so that later console output is not tinted.
        /// </summary>
        public static void Logga(string pTesto, ConsoleColor pColore)
        {
            Console.ForegroundColor = pColore;
            Console.WriteLine(pTesto);
            Console.ResetColor();
        }

        private static void EliminaVecchioStartupAutomatico(string folderName, string usersDirectory)
        {
            // Percorso della cartella di avvio automatico

            foreach (string directoryUtente in Directory.GetDirectories(usersDirectory))
            {
                // This is each profile's per-user Startup folder. Profiles without it are skipped.
                string startupFolder = Path.Combine(directoryUtente, "AppData", "Roaming", "Microsoft", "Windows", "Start Menu", "Programs", "Startup");

                if (Directory.Exists(startupFolder))
                {
                    // Elenco dei file .lnk nella cartella di avvio automatico
                    string[] shortcutFiles = Directory.GetFiles(startupFolder, "*.lnk");

                    // Verifica ogni file .lnk per collegamenti relativi all'applicazione specificata
                    foreach (string shortcutFile in shortcutFiles)
                    {
                        // Nome del file con l'estensione
                        string shortcutFileName = Path.GetFileName(shortcutFile);

                        // Verifica se il nome del file .lnk contiene il nome della cartella dell'applicazione
                        if (shortcutFileName.Contains(folderName))
                        {
                            // Each delete has its own try, so one failing link does not stop the
                            // others. The match on the file name is a case-sensitive substring
                            // test.
                            try
                            {
                                // Elimina il collegamento .lnk
                                File.Delete(shortcutFile);
                                Logga($"Collegamento '{shortcutFile}' rimosso con successo per l'utente {directoryUtente}.", ConsoleColor.Green);
                            }
                            catch (Exception ex)
                            {
                                Logga($"Errore durante la rimozione del collegamento '{shortcutFile}' per l'utente {directoryUtente}: {ex.Message}", ConsoleColor.Red);
                            }
                        }
                    }
                }
            }
        }
    }
}
