/*
 * Links an operation to one purchase line: the purchase and line ids, the purchase date and
 * number, the invoice number, the account and product names and code, the units, series and unit
 * price. The OperacionEntity itself is kept alongside its id. Each setter raises a change
 * notification named by a string literal. Validation adds no rules of its own.
 */
using BravoVia.Model.Operaciones.EntidadQuatera;
using Rendara.StandardEntities;
using System;
using System.Collections.Generic;

namespace BravoVia.Model.EntidadesQuatera.Operaciones
{

    public class OperacionCompraEntity : SearcherEntidad
    {
        private int _idOperacion;
        private int _idDetalleCompra;
        private int _idCompra;
        private DateTime? _fechaCompra;
        private string _numeroCompra;
        private string _nFactura;
        private string _cuentaNombre;
        private string _producto;
        private string _codigoProducto;
        private double _unidades;
        private string _serie;
        private double _precioUnitario;
        private OperacionEntity _operacion;

        /// <summary>
        /// Stored apart from the Operacion reference below; setting one does not update the other.
        /// </summary>
        public int IdOperacion
        {
            get => _idOperacion;
            set
            {
                _idOperacion = value;
                OnPropertyChanged("IdOperacion");
            }
        }



        /// <summary>
        /// Holds the operation object itself; the setter does not check that its identity matches
        /// IdOperacion.
        /// </summary>
        public OperacionEntity Operacion
        {
            get => _operacion;
            set
            {
                _operacion = value;
                OnPropertyChanged("Operacion");
            }
        }

        public DateTime? FechaCompra
        {
            get => _fechaCompra;
            set
            {
                _fechaCompra = value;
                OnPropertyChanged("FechaCompra");
            }
        }



        public string NumeroCompra
        {
            get => _numeroCompra;
            set
            {
                _numeroCompra = value;
                OnPropertyChanged("NumeroCompra");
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
            }
        }

        public string Producto
        {
            get => _producto;
            set
            {
                _producto = value;
                OnPropertyChanged("Producto");

            }
        }

        /// <summary>
        /// Units and unit price are double, so fractional values such as 2.5 units are allowed,
        /// with binary floating-point rounding.
        /// </summary>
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

            }
        }


        public int IdDetalleCompra
        {
            get => _idDetalleCompra;
            set
            {
                _idDetalleCompra = value;
                OnPropertyChanged("IdDetalleCompra");
            }
        }

        public double PrecioUnitario
        {
            get => _precioUnitario;
            set
            {
                _precioUnitario = value;
                OnPropertyChanged("PrecioUnitario");

            }
        }


        public int IdCompra
        {
            get => _idCompra;
            set
            {
                _idCompra = value;
                OnPropertyChanged("IdCompra");
            }
        }

        public string CodigoProducto
        {
            get => _codigoProducto;
            set
            {
                _codigoProducto = value;
                OnPropertyChanged("CodigoProducto");

            }
        }

        /// <summary>
        /// Shows the numeric Id from the base class as text.
        /// </summary>
        public override string DisplayValue => Id.ToString();

        /// <summary>
        /// Returns exactly what the base class validation returns, adding no checks for this
        /// entity.
        /// </summary>
        public override IEnumerable<string> ValidateEntity()
        {
            return base.ValidateEntity();
        }
    }
}
