/*
 * Static, mutable string fields supply the German captions, prompts and error texts for an update
 * dialog, a remind-later dialog and a download dialog. Several fields are composite format
 * templates with numbered placeholders that the caller must fill in, and the rest are plain
 * labels. The fields are public and not readonly, so any code can replace a text at run time, and
 * later reads see the new value.
 */
using System;
using System.Resources;

namespace AutoUpdaterDotNET {
    public static class AutoUpdaterStrings {
        public static string UpdateAvailable = "Neue {0} Version verfuegbar - Bitte installieren!";
        
        /// <summary>
        /// This template has three placeholders. Formatting it with fewer than three arguments, for
        /// example string.Format(UpdateDescription, "App", "2.0"), throws a FormatException because
        /// {2} has no value.
        /// </summary>
        public static string UpdateDescription = "{0} {1} ist jetzt verfuegbar. Die Version {2} ist auf Ihrem Computer installiert. Bitte fuehren Sie jetzt das Update auf die neue Version durch!";
       
        public static string ButtonSkip = "Version ueberspringen";
        
        public static string ButtonRemindLater = "Spaeter erinnern";
        
        public static string ButtonUpdate = "JETZT AKTUALISIEREN";
        
        public static string UpdateFormTitle = "Foodomat Update - orders.example";
        
        public static string ChangelogLoading = "Changelog wird geladen...";
        
        /// <summary>
        /// Here and in the download and installer error texts, the \n escape puts the {0} detail on
        /// its own line below the heading.
        /// </summary>
        public static string ServerUnreachable = "Update-Server nicht erreichbar:\n{0}";
        
        public static string UpdateCheckFailed = "Update-Pruefung fehlgeschlagen";
        
        public static string CheckingForUpdates = "Suche nach Updates...";
        
        public static string RemindLaterFormTitle = "Spaeter an Update erinnern";
        
        public static string RemindLaterTitle = "Moechten Sie das Update spaeter herunterladen?";
        
        public static string RemindLaterDescription = "Sie sollten das Update jetzt herunterladen. Dies dauert nur wenige Minuten und stellt sicher, dass Sie die neueste Version von {0} haben.";
        
        /// <summary>
        /// The text ends with a colon and a space, so any text placed after it, such as one of the
        /// delay choices below, follows without extra spacing.
        /// </summary>
        public static string RemindLaterYes = "Ja, bitte spaeter erinnern: ";
        
        public static string RemindLaterNo = "Nein, Update jetzt herunterladen (empfohlen)";
        
        /// <summary>
        /// The delay texts range from 30 minutes to 10 days. Each one is only a label and holds no
        /// duration value of its own.
        /// </summary>
        public static string RemindAfter30Min = "Nach 30 Minuten";
        
        public static string RemindAfter12Hours = "Nach 12 Stunden";
        
        public static string RemindAfter1Day = "Nach 1 Tag";
        
        public static string RemindAfter2Days = "Nach 2 Tagen";
        
        public static string RemindAfter4Days = "Nach 4 Tagen";
        
        public static string RemindAfter8Days = "Nach 8 Tagen";
        
        public static string RemindAfter10Days = "Nach 10 Tagen";
        
        public static string ButtonOK = "OK";
        
        public static string DownloadFormTitle = "Foodomat Update";
        
        public static string DownloadingUpdate = "Update wird heruntergeladen...";
        
        public static string DownloadStartError = "Fehler beim Starten des Downloads:\n{0}";
        
        public static string DownloadError = "Fehler beim Herunterladen des Updates:\n{0}";
        
        public static string DownloadErrorCaption = "Download-Fehler";
        
        public static string InstallerStartError = "Fehler beim Starten des Installers:\n{0}";

        public static string InstallerErrorCaption = "Installer-Fehler";
    }
}
