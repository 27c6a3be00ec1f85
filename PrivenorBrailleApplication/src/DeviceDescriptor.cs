/*
 * Identifies an output device by name and by whether it is a serial port, with value equality over
 * both fields.
 */
using Privenor.Braille;

namespace Privenor.BrailleApplication
{
    public class DeviceDescriptor
    {
        public DeviceDescriptor() {}

        public DeviceDescriptor(string name, bool isSerial)
        {
            Name = name;
            IsSerial = isSerial;
        }

        public string Name { get; set; }

        public bool IsSerial { get; set; }

        public override bool Equals(object obj)
        {
            // The exact type check means an instance of a subclass never equals a
            // DeviceDescriptor.
            if (obj == null || obj.GetType() != typeof (DeviceDescriptor))
                return false;
            var other = (DeviceDescriptor) obj;
            return other.Name == Name && other.IsSerial == IsSerial;
        }

        public override int GetHashCode()
        {
            // Hashing the "Name IsSerial" text gives equal descriptors equal hashes; a null Name
            // formats as empty text.
            return ToString().GetHashCode();
        }

        public override string ToString()
        {
            return string.Format("{0} {1}", Name, IsSerial);
        }
    }
}
