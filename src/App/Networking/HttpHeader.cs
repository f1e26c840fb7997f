/*
 * Holds one header name/value pair as public mutable fields, with a shallow Clone and a
 * constructor that turns null into empty strings.
 */
namespace App.Networking
{
    using System;
    #region HttpHeader

    public class HttpHeader : ICloneable
    {
        [Tag("String name of the HTTP header.")]
        public string Name;

        [Tag("String value of the HTTP header.")]
        public string Value;

        public object Clone()
        {
            return this.MemberwiseClone();
        }

        /// <summary>
        /// A null or empty name and a null value both become String.Empty, so a new header holds no
        /// null. The public fields can still be set to null afterwards.
        /// </summary>
        public HttpHeader(string name, string value)
        {
            if (String.IsNullOrEmpty(name))
            {
                name = String.Empty;
            }

            if (value == null)
            {
                value = String.Empty;
            }

            this.Name = name;
            this.Value = value;
        }

        public override string ToString()
        {
            return String.Format(App2.ResourceStrings.HeaderFormat(), this.Name, this.Value);
        }
    }

    #endregion
}
