/*
 * Two plain data classes describe an event request: its customer ids, project id, event type,
 * string properties and timestamp, all as public fields.
 */
using System.Collections.Generic;

namespace Model
{   
    public  class InfinarioCustomerIds
    {
        public string registered;
    }

    public class InfinarioEventRequest
    {
        public InfinarioCustomerIds customer_ids;
        public string project_id;
        public string type;
        /// <summary>
        /// Event properties are string-to-string pairs, and no default is set, so the field stays
        /// null until assigned.
        /// </summary>
        public IDictionary<string,string> properties;
        public string timestamp;
    }
}
