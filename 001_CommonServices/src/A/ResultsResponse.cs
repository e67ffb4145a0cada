namespace A {
    /// <summary>
    ///    <para> Response holding a list of results and a status.</para>
    /// </summary>
    internal class ResultsResponse {
        
        /// <summary>
        /// Deserialized from the "results" field; stays null when the field is absent.
        /// </summary>
        private GeocodingResult[] results;
        
        /// <summary>
        /// Deserialized from the "status" field; stays null when the field is absent.
        /// </summary>
        private string status;
        
        /// <summary>
        ///    <para> Results</para>
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("results")]
        public GeocodingResult[] Results {
            get {
                return this.results;
            }
            set {
                this.results = value;
            }
        }
        
        /// <summary>
        ///    <para> Status</para>
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("status")]
        public string Status {
            get {
                return this.status;
            }
            set {
                this.status = value;
            }
        }
    }
}
