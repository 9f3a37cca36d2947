/*
 * Describes one container sale line as a searchable, bindable entity: product, units, unit and
 * total price, series, note number, date, account number and name, invoice numbers and
 * agricultural product id. Json.NET reads the keys named in the JsonProperty attributes, several
 * of which contain "Nº" or spaces. Setters raise change notification for their own property and
 * for any labelled text built from it, so bound rows update when a shown value changes.
 */
using Rendara.StandardEntities;
using Rendara.StandardEntitiesBase;
using Newtonsoft.Json;
using BravoVia.Resources;
using System;

namespace BravoVia.Model.EntidadesXamarin.Operaciones
{
    public class OperacionesEnvaseVentaXEntity : SearcherEntidad
    {
        private string _codigoProducto;
        private string _producto;
        private float _unidades;
        private float _precioUnitario;
        private float _precioTotal;
        private int _serie;
        private long _nNota;
        private DateTime _fecha;
        private long _nCuenta;
        private string _cuenta;
        private string _nFactura;
        private string _nFacturaRect;
        private int _idProductoAgricola;

        /// <summary>
        /// Unlike the purchase entity, this setter announces only CodigoProducto, because no
        /// derived text uses it here.
        /// </summary>
        [JsonProperty(PropertyName = "Código Producto")]
        public string CodigoProducto { get => _codigoProducto;
            set 
            { 
                _codigoProducto = value;
                OnPropertyChanged(nameof(CodigoProducto));
            } 
        }
        public string Producto { get => _producto;
            set 
            { 
                _producto = value;
                OnPropertyChanged(nameof(Producto));
                OnPropertyChanged(nameof(ProductoString));
            } 
        }
        public float Unidades { get => _unidades;
            set 
            { 
                _unidades = value;
                OnPropertyChanged(nameof(Unidades));
            } 
        }
        /// <summary>
        /// PrecioString shows this unit price, not PrecioTotal, so only this setter announces it.
        /// </summary>
        [JsonProperty(PropertyName = "Precio Unitario")]
        public float PrecioUnitario { get => _precioUnitario;
            set 
            { 
                _precioUnitario = value;
                OnPropertyChanged(nameof(PrecioUnitario));
                OnPropertyChanged(nameof(PrecioString));
            } 
        }
        /// <summary>
        /// Stored as received; nothing here derives it from Unidades and PrecioUnitario.
        /// </summary>
        [JsonProperty(PropertyName = "Precio Total")]
        public float PrecioTotal { get => _precioTotal;
            set 
            { 
                _precioTotal = value;
                OnPropertyChanged(nameof(PrecioTotal));
            } 
        }
        /// <summary>
        /// Serie is an int here, so SerieString shows 0 until a series is set rather than an empty
        /// value.
        /// </summary>
        public int Serie { get => _serie;
            set 
            { 
                _serie = value;
                OnPropertyChanged(nameof(Serie));
                OnPropertyChanged(nameof(SerieString));
            } 
        }
        /// <summary>
        /// The note and account numbers are long, so they hold values beyond the int range.
        /// </summary>
        [JsonProperty(PropertyName = "Nº Nota")]
        public long NNota { get => _nNota; 
            set 
            { 
                _nNota = value;
                OnPropertyChanged(nameof(NNota));
            } 
        }
        public DateTime Fecha { get => _fecha;
            set 
            { 
                _fecha = value;
                OnPropertyChanged(nameof(Fecha));
            } 
        }
        [JsonProperty(PropertyName = "Nº Cuenta")]
        public long NCuenta { get => _nCuenta;
            set 
            { 
                _nCuenta = value;
                OnPropertyChanged(nameof(NCuenta));
            } 
        }
        public string Cuenta { get => _cuenta;
            set 
            { 
                _cuenta = value;
                OnPropertyChanged(nameof(Cuenta));
                OnPropertyChanged(nameof(CuentaString));
            } 
        }
        [JsonProperty(PropertyName = "Nº Factura")]
        public string NFactura { get => _nFactura;
            set 
            { 
                _nFactura = value;
                OnPropertyChanged(nameof(NFactura));
            } 
        }
        [JsonProperty(PropertyName = "Nº Factura Rect")]
        public string NFacturaRect { get => _nFacturaRect;
            set 
            { 
                _nFacturaRect = value;
                OnPropertyChanged(nameof(NFacturaRect));
            } 
        }
        public int IdProductoAgricola { get => _idProductoAgricola; 
            set 
            { 
                _idProductoAgricola = value;
                OnPropertyChanged(nameof(IdProductoAgricola));
            } 
        }

        /// <summary>
        /// The searcher lists this entry by its product code.
        /// </summary>
        public override string DisplayValue => CodigoProducto;

        /// <summary>
        /// Each labelled text joins the AppResource label, a space and the value. With
        /// PrecioUnitario 2.5, PrecioString reads the Precio label followed by 2.5 in the current
        /// culture, such as "2,5" under a Spanish culture.
        /// </summary>
        public string ProductoString => $"{AppResource.Producto} {Producto}";
        public string PrecioString => $"{AppResource.Precio} {PrecioUnitario}";
        public string CuentaString => $"{AppResource.Cuenta} {Cuenta}";
        public string SerieString => $"{AppResource.Serie} {Serie}";
    }
}
