/*
 * Serializable configuration that builds a LegacyTranslationService. CreateInstance resolves
 * ToolsPath against the directory of the executing assembly and copies the language and grade
 * level. It overrides each formatting sign only when its specification string is non-empty,
 * converting it through BrailleCells.FromSpecification. A null or empty sign leaves the service's
 * own value in place.
 */
using System.IO;
using System.Reflection;
using Privenor.Braille;

namespace Privenor.BrailleApplication
{
    public class CoLegacyTranslationService : ConfigurationObject<ITranslationService>
    {
        public override ITranslationService CreateInstance()
        {
            // Path.Combine returns ToolsPath unchanged when it is already rooted, so an absolute
            // path ignores the assembly directory.
            var service = new LegacyTranslationService(Path.Combine(Path.GetDirectoryName(Assembly.
                GetExecutingAssembly().Location), ToolsPath));
            service.Language = Language;
            service.GradeLevel = GradeLevel;
            if (!string.IsNullOrEmpty(BoldSign))
                service.BoldSign = BrailleCells.FromSpecification(BoldSign).ToString();
            if (!string.IsNullOrEmpty(ItalicSign))
                service.ItalicSign = BrailleCells.FromSpecification(ItalicSign).ToString();
            if (!string.IsNullOrEmpty(UnderlineSign))
                service.UnderlineSign = BrailleCells.FromSpecification(UnderlineSign).ToString();
            if (!string.IsNullOrEmpty(BulletSign))
                service.BulletSign = BrailleCells.FromSpecification(BulletSign).ToString();
            return service;
        }

        public string ToolsPath { get; set; }
        public Languages Language { get; set; }
        public int GradeLevel { get; set; }
        public string BoldSign { get; set; }
        public string ItalicSign { get; set; }
        public string UnderlineSign { get; set; }
        public string BulletSign { get; set; }
    }
}
