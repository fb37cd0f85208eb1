/*
 * Describes a forecast model by id, with its run time and note; model_name maps a few known ids to
 * display names.
 */
using System;

namespace Fentetra.Domain
{
    public class Model
    {
        public int id_model { get; set; }
        public string model { get; set; }
        public string note { get; set; }
        
        public DateTime initdate { get; set; }

        /// <summary>
        /// initstamp is an int here, while Forecast stores its initstamp as a string.
        /// </summary>
        public int initstamp { get; set; }

        public Model(int id)
        {
            id_model = id;
        }

        private string _modelname;

        /// <summary>
        /// Each read recomputes the name from id_model, e.g. 21 gives "WRF 9 km"; any id other than
        /// 3, 4, 14 and 21 reads as "MODEL TBC".
        /// </summary>
        public string model_name
        {
            get
            {
                switch (id_model)
                {
                    case 3:
                        _modelname = "GFS";
                        break;
                    case 4:
                        _modelname = "NAM 12 km";
                        break;
                    case 14:
                        _modelname = "WRF 27 km";
                        break;
                    case 21:
                        _modelname = "WRF 9 km";
                        break;
                    default:
                        _modelname = "MODEL TBC";
                        break;
                }
                return _modelname;
            }
            set { _modelname = value; }
        }
    }
}
