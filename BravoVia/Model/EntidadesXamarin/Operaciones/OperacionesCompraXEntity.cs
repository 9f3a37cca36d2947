/*
 * Describes one purchase line as a searchable, bindable entity: product code and name, units, unit
 * price, date, purchase number, account, series, invoice number, total and agricultural product
 * id. Json.NET maps the JSON keys given in the JsonProperty attributes, several with spaces or
 * accents, onto these properties. Each setter raises change notification for itself and, where a
 * labelled text depends on it, for that text too, so a list row shows the new value at once.
 */
using Rendara.StandardEntities;
using Rendara.StandardEntitiesBase;
using Newtonsoft.Json;
using BravoVia.Resources;
using System;

namespace BravoVia.Model.EntidadesXamarin.Operaciones
{
    public class OperacionesCompraXEntity : SearcherEntidad
    {
        private string _codigoProducto;
        private string _producto;
        private float _unidades;
        private float _precio;
        private DateTime _fecha;
        private string _nCompra;
        private string _cuenta;
        private string _serie;
        private string _nFactura;
        private float _totalImporte;
        private int _idProductoAgricola;

        /// <summary>
        /// The JSON key contains a space and an accent, so it cannot match the property name
        /// without this mapping.
        /// </summary>
        [JsonProperty(PropertyName = "Código Producto")]
        public string CodigoProducto { get => _codigoProducto;
            set 
            { 
                _codigoProducto = value;
                OnPropertyChanged(nameof(CodigoProducto));
                OnPropertyChanged(nameof(ProductoString));
            } 
        }
        /// <summary>
        /// ProductoString is computed from Producto, so it is announced here as well.
        /// </summary>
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
        /// Read from the JSON key "Precio Unitario"; PrecioString embeds this value and is
        /// announced with it.
        /// </summary>
        [JsonProperty(PropertyName = "Precio Unitario")]
        public float Precio { get => _precio; 
            set 
            { 
                _precio = value;
                OnPropertyChanged(nameof(Precio));
                OnPropertyChanged(nameof(PrecioString));
            } 
        }
        public DateTime Fecha { get => _fecha; 
            set 
            { 
                _fecha = value;
                OnPropertyChanged(nameof(Fecha));
            } 
        }
        [JsonProperty(PropertyName = "Numero Compra")]
        public string NCompra { get => _nCompra; 
            set 
            { 
                _nCompra = value;
                OnPropertyChanged(nameof(NCompra));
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
        public string Serie { get => _serie; 
            set 
            { 
                _serie = value;
                OnPropertyChanged(nameof(Serie));
                OnPropertyChanged(nameof(SerieString));
            } 
        }
        [JsonProperty(PropertyName = "N Factura")]
        public string NFactura { get => _nFactura; 
            set 
            { 
                _nFactura = value;
                OnPropertyChanged(nameof(NFactura));
            } 
        }
        /// <summary>
        /// The key matches the property name, so the JSON name stays the same. Nothing here checks
        /// TotalImporte against Unidades times Precio.
        /// </summary>
        [JsonProperty(PropertyName = "TotalImporte")]
        public float TotalImporte { get => _totalImporte; 
            set 
            { 
                _totalImporte = value;
                OnPropertyChanged(nameof(TotalImporte));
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
        /// The searcher shows the product code as this entry's text.
        /// </summary>
        public override string DisplayValue => CodigoProducto;
        /// <summary>
        /// Each labelled text is the localized label from AppResource, a space, then the value. For
        /// example, Producto "Trigo" gives the Producto label followed by " Trigo", and a null
        /// value leaves only the label and the space.
        /// </summary>
        public string ProductoString => $"{AppResource.Producto} {Producto}";
        public string PrecioString => $"{AppResource.Precio} {Precio}";
        public string CuentaString => $"{AppResource.Cuenta} {Cuenta}";
        public string SerieString => $"{AppResource.Serie} {Serie}";
    }
}
