namespace A {
    /// <summary>
    ///    <para> One result of a reverse-geocoding response.</para>
    /// </summary>
    internal class GeocodingResult {
        
        /// <summary>
        ///    <para> Address components</para>
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("address_components")]
        public Component[] AddressComponents { get; set; }
        
        /// <summary>
        /// One part of the address. Json.NET fills each property from the JSON field named in its
        /// attribute and leaves a missing field null.
        /// </summary>
        internal class Component {
            [Newtonsoft.Json.JsonPropertyAttribute("long_name")]
            public string LongName { get; set; }
            
            [Newtonsoft.Json.JsonPropertyAttribute("short_name")]
            public string ShortName { get; set; }
            
            [Newtonsoft.Json.JsonPropertyAttribute("types")]
            public string[] Types { get; set; }
        }
    }
}
