/*
 * Turns command-line arguments into one call on an IApplication built over the executable's
 * folder. Run splits the arguments into a command word, "--" options and positional values, checks
 * each command's value count, and then calls the application. Translate and emboss first look up a
 * saved profile by name and make it current. Any false result makes Main print the usage line, any
 * exception prints only its message, and both give exit code 1. Progress from long commands is
 * written to standard output as percentage lines.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

namespace Privenor.BrailleApplication
{
    /// <summary>
    /// Command-line start: creates the application over the executable's folder and runs the one
    /// command its arguments name.
    /// </summary>
    public static class Program
    {
        private const string Usage =
            "usage: PrivenorBrailleApplication list | profiles | new-profile NAME" +
            " | translate PROFILE INPUT OUTPUT [ENCODING] [--keep-alignment] [--keep-formatting] [--keep-empty-lines]" +
            " | emboss PROFILE INPUT COPIES FROM TO | pages FILE";

        /// <summary>
        /// The only options accepted, and only together with translate.
        /// </summary>
        private static readonly string[] TranslateOptions = { "--keep-alignment", "--keep-formatting", "--keep-empty-lines" };

        /// <summary>
        /// Returns 0 on success; 1 after printing the usage line, or an exception's message.
        /// </summary>
        public static int Main(string[] args)
        {
            try
            {
                // Profiles and configurations are looked up beside the executable, not in the
                // working directory.
                IApplication application = new PrivenorApplication(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location));
                if (Run(application, args))
                    return 0;
                Console.Error.WriteLine(Usage);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e.Message);
            }
            return 1;
        }

        /// <summary>
        /// Runs the command; false when the command is unknown, its arguments are missing or its
        /// profile is not saved.
        /// </summary>
        private static bool Run(IApplication application, string[] args)
        {
            // With no arguments the command is empty, matches no case and ends as usage.
            var command = args.Length > 0 ? args[0] : string.Empty;
            // Options are picked from every position after the command word, so they may come
            // before, between or after the values. For example, "translate P in out
            // --keep-alignment" gives options ["--keep-alignment"] and values ["P", "in", "out"].
            var options = args.Where(a => a.StartsWith("--")).ToArray();
            var values = args.Skip(1).Where(a => !a.StartsWith("--")).ToArray();
            // One unknown option, or any option on a command other than translate, rejects the
            // whole line.
            if (options.Length > 0 && (command != "translate" || options.Except(TranslateOptions).Any()))
                return false;

            switch (command)
            {
                case "list":
                    if (values.Length != 0)
                        return false;
                    Console.WriteLine("Translators: " + string.Join(", ", application.BrailleTranslators.ToArray()));
                    Console.WriteLine("Embossers: " + string.Join(", ", application.Embossers.ToArray()));
                    Console.WriteLine("Devices:");
                    foreach (var device in application.Devices)
                        Console.WriteLine("  {0} ({1})", device.Name, device.IsSerial ? "serial" : "printer");
                    Console.WriteLine("Baud rates: " + string.Join(", ", application.BaudRates.Select(b => b.ToString()).ToArray()));
                    Console.WriteLine("Documents: " + application.ParsableDocumentsFilter);
                    return true;

                case "profiles":
                    if (values.Length != 0)
                        return false;
                    foreach (var profile in application.GetProfiles())
                        Console.WriteLine(profile.Name);
                    return true;

                case "new-profile":
                    if (values.Length != 1)
                        return false;
                    // GetProfiles creates profiles.xml when it is missing, which SaveProfiles needs.
                    var profiles = application.GetProfiles().ToList();
                    profiles.Add(application.CreateNewProfile(values[0]));
                    application.SaveProfiles(profiles);
                    return true;

                case "translate":
                    if (values.Length < 3 || values.Length > 4 || !SetCurrentProfile(application, values[0]))
                        return false;
                    // An optional fourth value names the input encoding and falls back to UTF-8.
                    // An unknown name throws, and Main prints the message.
                    var encoding = values.Length == 4 ? Encoding.GetEncoding(values[3]) : Encoding.UTF8;
                    // Each flag is true only when its exact option was given.
                    application.Translate(values[1], values[2], encoding, options.Contains("--keep-alignment"),
                                          options.Contains("--keep-formatting"), options.Contains("--keep-empty-lines"),
                                          PrintProgress);
                    return true;

                case "emboss":
                    if (values.Length != 5 || !SetCurrentProfile(application, values[0]))
                        return false;
                    // Copies, first page and last page are parsed with int.Parse, so a non-number
                    // throws a FormatException and prints its message rather than the usage line.
                    application.Emboss(values[1], int.Parse(values[2]), int.Parse(values[3]), int.Parse(values[4]),
                                       PrintProgress);
                    return true;

                case "pages":
                    if (values.Length != 1)
                        return false;
                    Console.WriteLine(application.CountPages(values[0]));
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Profiles are read again on each call and matched by exact, case-sensitive name. When
        /// names repeat the first one wins, and an unsaved name gives false.
        /// </summary>
        private static bool SetCurrentProfile(IApplication application, string name)
        {
            var profile = application.GetProfiles().FirstOrDefault(p => p.Name == name);
            if (profile == null)
                return false;
            application.SetCurrentProfile(profile);
            return true;
        }

        /// <summary>
        /// Progress callback shared by translate and emboss, printing one line per report, such as
        /// "50%".
        /// </summary>
        private static void PrintProgress(int percent)
        {
            Console.WriteLine("{0}%", percent);
        }
    }
}
