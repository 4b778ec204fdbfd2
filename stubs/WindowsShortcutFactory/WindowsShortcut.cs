// Stand-in del pacchetto NuGet WindowsShortcutFactory, che qui non è servito e che richiede Windows (IShellLink).
// Scritto a partire dai chiamanti in CShortcutHelper e dal formato binario Shell Link (MS-SHLLINK):
// scrive e rilegge veri file .lnk, con le sole stringhe che il programma usa.
using System;
using System.IO;
using System.Text;

namespace WindowsShortcutFactory
{
    /// <summary>
    /// Posizione dell'icona di un collegamento, assegnabile direttamente da stringa
    /// </summary>
    public class IconLocation
    {
        public IconLocation(string pPath)
        {
            Path = pPath ?? "";
        }

        public string Path { get; }

        public static implicit operator IconLocation(string pPath) => new(pPath);
    }

    /// <summary>
    /// Collegamento di Windows (.lnk) salvato e letto nel formato Shell Link
    /// </summary>
    public class WindowsShortcut
    {
        // Intestazione ShellLinkHeader: dimensione fissa e LinkCLSID
        private const int HeaderSize = 0x4C;
        private static readonly Guid LinkClsid = new("00021401-0000-0000-C000-000000000046");

        // LinkFlags; i flag Has... delle stringhe valgono 0x4 << indice, nell'ordine di StringData
        private const int HasLinkTargetIdList = 0x1;
        private const int HasLinkInfo = 0x2;
        private const int IsUnicode = 0x80;

        public string Path { get; set; } = "";
        public string Description { get; set; } = "";
        public string WorkingDirectory { get; set; } = "";
        public string Arguments { get; set; } = "";
        public IconLocation IconLocation { get; set; } = "";

        /// <summary>
        /// Salva il collegamento nel file indicato
        /// </summary>
        public void Save(string pPath)
        {
            // NAME_STRING, RELATIVE_PATH, WORKING_DIR, COMMAND_LINE_ARGUMENTS, ICON_LOCATION
            string[] stringhe = { Description, Path, WorkingDirectory, Arguments, IconLocation?.Path };
            int flags = IsUnicode;
            for (int i = 0; i < stringhe.Length; i++)
            {
                if (!string.IsNullOrEmpty(stringhe[i])) flags |= 0x4 << i;
            }

            using var writer = new BinaryWriter(File.Create(pPath));
            writer.Write(HeaderSize);
            writer.Write(LinkClsid.ToByteArray());
            writer.Write(flags);
            writer.Write(new byte[36]); // FileAttributes, date, FileSize, IconIndex
            writer.Write(1);            // ShowCommand: SW_SHOWNORMAL
            writer.Write(new byte[12]); // HotKey e campi riservati
            foreach (string testo in stringhe)
            {
                if (string.IsNullOrEmpty(testo)) continue;
                writer.Write((ushort)testo.Length);
                writer.Write(Encoding.Unicode.GetBytes(testo));
            }
            writer.Write(0); // TerminalBlock
        }

        /// <summary>
        /// Carica il collegamento dal file indicato; un file che non è un collegamento solleva un'eccezione
        /// </summary>
        public static WindowsShortcut Load(string pPath)
        {
            using var reader = new BinaryReader(File.OpenRead(pPath));
            if (reader.ReadInt32() != HeaderSize || new Guid(reader.ReadBytes(16)) != LinkClsid)
            {
                throw new InvalidDataException($"Il file '{pPath}' non è un collegamento.");
            }

            int flags = reader.ReadInt32();
            reader.ReadBytes(HeaderSize - 24);
            if ((flags & HasLinkTargetIdList) != 0) reader.ReadBytes(reader.ReadUInt16());
            if ((flags & HasLinkInfo) != 0) reader.ReadBytes(reader.ReadInt32() - 4);

            bool unicode = (flags & IsUnicode) != 0;
            var stringhe = new string[5];
            for (int i = 0; i < stringhe.Length; i++)
            {
                if ((flags & (0x4 << i)) == 0)
                {
                    stringhe[i] = "";
                    continue;
                }
                int caratteri = reader.ReadUInt16();
                stringhe[i] = unicode
                    ? Encoding.Unicode.GetString(reader.ReadBytes(caratteri * 2))
                    : Encoding.Latin1.GetString(reader.ReadBytes(caratteri));
            }

            return new WindowsShortcut
            {
                Description = stringhe[0],
                Path = stringhe[1],
                WorkingDirectory = stringhe[2],
                Arguments = stringhe[3],
                IconLocation = stringhe[4],
            };
        }
    }
}
