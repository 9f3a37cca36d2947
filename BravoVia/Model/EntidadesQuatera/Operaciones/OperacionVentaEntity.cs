/*
 * Links an operation to one sales line: the master and detail ids, the sale date and number, the
 * invoice, the account, product, units, series and unit price. For the account, product, series
 * and price there are also read-only display strings, each made of a resource label followed by
 * the value. Each setter for those four raises a second notification for its display string.
 */
using Rendara.StandardEntities;
using System;
using System.Collections.Generic;
using BravoVia.Model.Operaciones.EntidadQuatera;
using BravoVia.Resources;

namespace BravoVia.Model.EntidadesQuatera.Operaciones
{

    public class OperacionVentaEntity : SearcherEntidad
    {
        private int _idOperacion;
        private int _idVentaDetalle;
        private int _idVentaMaestro;
        private DateTime? _fechaVenta;
        private string _numeroVenta;
        private string _nFactura;
        private string _cuentaNombre;
        private string _producto;
        private double _unidades;

        private string _serie;
        private double _precioUnitario;
        private OperacionEntity _operacion;


        public int IdOperacion
        {
            get => _idOperacion;
            set
            {
                _idOperacion = value;
                OnPropertyChanged("IdOperacion");
            }
        }


        public OperacionEntity Operacion
        {
            get => _operacion;
            set
            {
                _operacion = value;
                OnPropertyChanged("Operacion");
            }
        }

        public DateTime? FechaVenta
        {
            get => _fechaVenta;
            set
            {
                _fechaVenta = value;
                OnPropertyChanged("FechaVenta");
            }
        }



        public string NumeroVenta
        {
            get => _numeroVenta;
            set
            {
                _numeroVenta = value;
                OnPropertyChanged("NumeroVenta");
            }
        }


        public string NFactura
        {
            get => _nFactura;
            set
            {
                _nFactura = value;
                OnPropertyChanged("NFactura");
            }
        }


        public string CuentaNombre
        {
            get => _cuentaNombre;
            set
            {
                _cuentaNombre = value;
                OnPropertyChanged("CuentaNombre");
                // CuentaString is computed and has no setter of its own, so the change is
                // announced here to make bound views read it again.
                OnPropertyChanged(nameof(CuentaString));


            }
        }

        public string Producto
        {
            get => _producto;
            set
            {
                _producto = value;
                OnPropertyChanged("Producto");
                OnPropertyChanged(nameof(ProductoString));

            }
        }

        public double Unidades
        {
            get => _unidades;
            set
            {
                _unidades = value;
                OnPropertyChanged("Unidades");
            }
        }

        public string Serie
        {
            get => _serie;
            set
            {
                _serie = value;
                OnPropertyChanged("Serie");
                // The same pattern as above: setting Serie also refreshes the computed
                // SerieString.
                OnPropertyChanged(nameof(SerieString));
            }
        }

        public int IdVentaMaestro
        {
            get => _idVentaMaestro;
            set
            {
                _idVentaMaestro = value;
                OnPropertyChanged("IdVentaMaestro");
            }
        }

        public int IdVentaDetalle
        {
            get => _idVentaDetalle;
            set
            {
                _idVentaDetalle = value;
                OnPropertyChanged("IdVentaDetalle");
            }
        }
        public double PrecioUnitario
        {
            get => _precioUnitario;
            set
            {
                _precioUnitario = value;
                OnPropertyChanged("PrecioUnitario");
                OnPropertyChanged(nameof(PrecioUnitarioString));

            }
        }

        /// <summary>
        /// The interpolation formats the double with the current culture, so with a label of
        /// "Price" and a value of 2.5 the result can read "Price 2.5" or "Price 2,5", depending on
        /// that culture.
        /// </summary>
        public string PrecioUnitarioString => $"{AppResource.Precio} {PrecioUnitario}";

        /// <summary>
        /// A null value turns into an empty string, so only the label and a trailing space remain.
        /// </summary>
        public string SerieString => $"{AppResource.Serie} {Serie}";

        public string CuentaString => $"{AppResource.Cuenta} {CuentaNombre}";

        public string ProductoString => $"{AppResource.Producto} {Producto}";

        /// <summary>
        /// Shows the numeric Id from the base class as text.
        /// </summary>
        public override string DisplayValue => Id.ToString();

        /// <summary>
        /// Returns the base class validation unchanged; no rules are added here.
        /// </summary>
        public override IEnumerable<string> ValidateEntity()
        {
            return base.ValidateEntity();
        }
    }
}
