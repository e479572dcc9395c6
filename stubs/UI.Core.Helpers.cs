// Stand-in for UI.Core.Helpers: enums and helpers shared across the configurator.
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

namespace UI.Core.Helpers.Enums
{
    public enum NotificationType
    {
        Success,
        Failure,
        Info,
        Coordinates,
        YesNo
    }

    public enum SensorType
    {
        LlsFuel
    }

    /// <summary>
    /// Which presets dialog a table asks for.
    /// </summary>
    public enum PresetNotification
    {
        Save,
        Load
    }
}

namespace UI.Core.Helpers.Types
{
    public static class TypeConverter
    {
        /// <summary>
        /// The text read as a value of the type, in the invariant culture.
        /// </summary>
        public static object Convert(System.Type type, string value)
        {
            return System.Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}

namespace UI.Core.Helpers.Extensions
{
    public static class ObjectExtensions
    {
        public static void IfNotNull<T>(this T item, System.Action<T> action) where T : class
        {
            if (item != null)
            {
                action(item);
            }
        }
    }
}

namespace UI.Core.Helpers
{
    public static class MathHelpers
    {
        /// <summary>
        /// Fits y = a0 + a1·x + a2·x² + a3·x³ to the points by least squares. False when the points
        /// do not fix a cubic (fewer than four distinct x).
        /// </summary>
        public static bool CalculatePolynomial(double[] y, double[] x, out double a0, out double a1, out double a2, out double a3)
        {
            a0 = a1 = a2 = a3 = 0;
            // x is scaled into [-1, 1] so that the sums stay well conditioned.
            var scale = x.Length == 0 ? 0 : x.Max(Math.Abs);
            if (scale == 0)
            {
                return false;
            }

            // The normal equations: row i, column j sums t^(i+j); the last column sums y·t^i.
            var m = new double[4, 5];
            for (var k = 0; k < x.Length; k++)
            {
                var t = x[k] / scale;
                for (var i = 0; i < 4; i++)
                {
                    for (var j = 0; j < 4; j++)
                    {
                        m[i, j] += Math.Pow(t, i + j);
                    }

                    m[i, 4] += y[k] * Math.Pow(t, i);
                }
            }

            // Gaussian elimination with partial pivoting.
            for (var col = 0; col < 4; col++)
            {
                var pivot = col;
                for (var row = col + 1; row < 4; row++)
                {
                    if (Math.Abs(m[row, col]) > Math.Abs(m[pivot, col]))
                    {
                        pivot = row;
                    }
                }

                if (Math.Abs(m[pivot, col]) < 1e-9 * x.Length)
                {
                    return false;
                }

                for (var j = 0; j < 5; j++)
                {
                    var swap = m[col, j];
                    m[col, j] = m[pivot, j];
                    m[pivot, j] = swap;
                }

                for (var row = 0; row < 4; row++)
                {
                    if (row == col)
                    {
                        continue;
                    }

                    var factor = m[row, col] / m[col, col];
                    for (var j = col; j < 5; j++)
                    {
                        m[row, j] -= factor * m[col, j];
                    }
                }
            }

            a0 = m[0, 4] / m[0, 0];
            a1 = m[1, 4] / m[1, 1] / scale;
            a2 = m[2, 4] / m[2, 2] / Math.Pow(scale, 2);
            a3 = m[3, 4] / m[3, 3] / Math.Pow(scale, 3);
            return true;
        }
    }
}

namespace UI.Core.Helpers.Extensions
{
    public static class EnumExtensions
    {
        /// <summary>
        /// The text of the value's Description attribute, or the value's name when it has none.
        /// </summary>
        public static string GetAttributeOfTypeDescription(this Enum value)
        {
            var field = value.GetType().GetField(value.ToString());
            var description = field?.GetCustomAttribute<DescriptionAttribute>();
            return description?.Description ?? value.ToString();
        }
    }
}

namespace UI.Core.Helpers.Writers
{
    /// <summary>
    /// Gathers text and writes it to its file on Save.
    /// </summary>
    public class TextFileWriter
    {
        private readonly string _path;
        private readonly StringBuilder _text = new StringBuilder();

        public TextFileWriter(string path)
        {
            _path = path;
        }

        public void Write(string text)
        {
            _text.Append(text);
        }

        public void Save()
        {
            File.WriteAllText(_path, _text.ToString());
        }
    }
}

namespace UI.Core.Helpers.Extensions
{
    public static class StringExtensions
    {
        /// <summary>
        /// Ordinal equality, which a null value also answers.
        /// </summary>
        public static bool IsEqual(this string value, string other)
        {
            return string.Equals(value, other, StringComparison.Ordinal);
        }
    }
}

namespace UI.Core.Helpers.Enums.FileManagement
{
    /// <summary>
    /// The kind of a certificate file on the device; the description is its short label.
    /// </summary>
    public enum FileManagementRequestParameterDownloadValue
    {
        [Description("CA certificate")]
        CaCertificate,
        [Description("Client certificate")]
        ClientCertificate,
        [Description("Private key")]
        PrivateKey
    }
}

namespace UI.Core.Helpers
{
    /// <summary>
    /// A SIM card's state, one instance per state, read from the number the device reports.
    /// </summary>
    public sealed class SimStatus
    {
        private static readonly System.Collections.Generic.List<SimStatus> All = new System.Collections.Generic.List<SimStatus>();

        public static readonly SimStatus Absent = new SimStatus(0, nameof(Absent));
        public static readonly SimStatus PinNeed = new SimStatus(1, nameof(PinNeed));
        public static readonly SimStatus Entering = new SimStatus(2, nameof(Entering));
        public static readonly SimStatus Init = new SimStatus(3, nameof(Init));
        public static readonly SimStatus Working = new SimStatus(4, nameof(Working));

        private readonly string _name;

        private SimStatus(byte value, string name)
        {
            Value = value;
            _name = name;
            All.Add(this);
        }

        public byte Value { get; }

        /// <summary>
        /// Null for a number that names no state.
        /// </summary>
        public static explicit operator SimStatus(byte value) => All.FirstOrDefault(x => x.Value == value);

        public override string ToString() => _name;
    }

    public static class CertificatesUtils
    {
        public static string GetSimplifiedNameFromType(Enums.FileManagement.FileManagementRequestParameterDownloadValue type)
        {
            return Extensions.EnumExtensions.GetAttributeOfTypeDescription(type);
        }
    }
}
