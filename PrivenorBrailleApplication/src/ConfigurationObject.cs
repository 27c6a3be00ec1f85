/*
 * Base for named, XML-deserialized settings objects, each of which builds one T through
 * CreateInstance.
 */
namespace Privenor.BrailleApplication
{
    public abstract class ConfigurationObject<T>
    {
        public abstract T CreateInstance();

        public string Name { get; set; }
    }
}
