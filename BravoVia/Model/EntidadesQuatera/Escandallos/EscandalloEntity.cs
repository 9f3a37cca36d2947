/*
 * Describes an escandallo: a numbered, named header with a reference quantity and unit, plus three
 * child collections of raw materials, finished products and resources. Properties store their
 * value and call OnPropertyChanged with their own name. ValidateEntity checks the header and then
 * asks each private helper to validate one collection. Each helper skips a null collection and
 * puts a collection-specific resource text before every child message. All of them are iterators,
 * so nothing is checked until the caller enumerates the result, and each enumeration reads the
 * current state again.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Rendara.StandardEntities;
using BravoVia.Resources;

namespace BravoVia.Model.EntidadesQuatera.Escandallos
{
    public class EscandalloEntity : SearcherEntidad
    {
        #region Variables
        private string _numero;
        private string _nombre;
        private string _descripcion;
        private int? _idCuenta;
        private string _nombreCuenta;
        private decimal _undsReferencia;
        private int _idUndMedida;
        private string _undMedidaNombre;
        private bool _costeProporcional;
        private int? _idTipoEscandallo;
        private string _tipoEscandalloNombre;
        /// <summary>
        /// Any of the three collections may be null, and validation treats null as having nothing
        /// to check. An empty finished-product collection still counts for the percentage rule.
        /// </summary>
        private ObservableCollection<EscandalloMateriaPrimaEntity> _materiasPrimas;
        private ObservableCollection<EscandalloProductoTerminadoEntity> _productosTerminados;
        private ObservableCollection<EscandalloRecursoEntity> _recursos;
        #endregion Variables

        #region Propiedades públicas
        public string Numero
        {
            get { return _numero; }
            set { _numero = value; OnPropertyChanged("Numero"); }
        }

        public string Nombre
        {
            get { return _nombre; }
            set { _nombre = value; OnPropertyChanged("Nombre"); }
        }

        public string Descripcion
        {
            get { return _descripcion; }
            set { _descripcion = value; OnPropertyChanged("Descripcion"); }
        }

        public int? IdCuenta
        {
            get { return _idCuenta; }
            set { _idCuenta = value; OnPropertyChanged("IdCuenta"); }
        }

        public string NombreCuenta
        {
            get { return _nombreCuenta; }
            set { _nombreCuenta = value; OnPropertyChanged("NombreCuenta"); }
        }

        public decimal UndsReferencia
        {
            get { return _undsReferencia; }
            set { _undsReferencia = value; OnPropertyChanged("UndsReferencia"); }
        }

        public int IdUndMedida
        {
            get { return _idUndMedida; }
            set { _idUndMedida = value; OnPropertyChanged("IdUndMedida"); }
        }

        public string UndMedidaNombre
        {
            get { return _undMedidaNombre; }
            set { _undMedidaNombre = value; OnPropertyChanged("UndMedidaNombre"); }
        }

        public bool CosteProporcional
        {
            get { return _costeProporcional; }
            set { _costeProporcional = value; OnPropertyChanged("CosteProporcional"); }
        }

        public int? IdTipoEscandallo
        {
            get { return _idTipoEscandallo; }
            set { _idTipoEscandallo = value; OnPropertyChanged("IdTipoEscandallo"); }
        }

        public string TipoEscandalloNombre
        {
            get { return _tipoEscandalloNombre; }
            set { _tipoEscandalloNombre = value; OnPropertyChanged("TipoEscandalloNombre"); }
        }

        public ObservableCollection<EscandalloMateriaPrimaEntity> MateriasPrimas
        {
            get { return _materiasPrimas; }
            set { _materiasPrimas = value; OnPropertyChanged("MateriasPrimas"); }
        }

        public ObservableCollection<EscandalloProductoTerminadoEntity> ProductosTerminados
        {
            get { return _productosTerminados; }
            set { _productosTerminados = value; OnPropertyChanged("ProductosTerminados"); }
        }

        public ObservableCollection<EscandalloRecursoEntity> Recursos
        {
            get { return _recursos; }
            set { _recursos = value; OnPropertyChanged("Recursos"); }
        }

        public override string DisplayValue
        {
            get { return Id.ToString(); }
        }
        #endregion Propiedades públicas

        #region Métodos públicos

        /// <summary>
        /// Yields messages in a fixed order: number, name, reference units, unit of measure, then
        /// resource, finished-product and raw-material errors. A zero UndsReferencia is rejected
        /// but a negative one passes, and IdUndMedida 0 is taken as no unit chosen.
        /// </summary>
        public override IEnumerable<string> ValidateEntity()
        {
            if (string.IsNullOrWhiteSpace(Numero))
                yield return AppResource.Escandallos_DebeEspecificarNumero;

            if (string.IsNullOrWhiteSpace(Nombre))
                yield return AppResource.Escandallos_DebeEspecificarNombre;

            if (UndsReferencia == decimal.Zero)
                yield return AppResource.Escandallos_DebeEspecificarUndsReferencia;

            if (IdUndMedida == 0)
                yield return AppResource.Escandallos_DebeEspecificarUndMedida;

            // The helpers are chained after the header checks, so a caller that stops at the first
            // message sees header problems before child ones.
            foreach (var error in ValidateRecursos())
                yield return error;
            foreach (var error in ValidateProductosTerminados())
                yield return error;
            foreach (var error in ValidateMateriasPrimas())
                yield return error;
        }
        #endregion Métodos públicos

        #region Métodos privados

        /// <summary>
        /// Runs each resource's own ValidateEntity and yields each of its messages again, after
        /// Escandallos_RecursosConErrores and a space, as one output line per child message.
        /// </summary>
        private IEnumerable<string> ValidateRecursos()
        {
            if (Recursos == null)
                yield break;

            foreach (var recurso in Recursos)
            {
                var errores = recurso.ValidateEntity();
                if (errores.Any())
                {
                    foreach (var error in errores)
                    {
                        yield return AppResource.Escandallos_RecursosConErrores + " " + error;
                    }
                }
            }
        }

        private IEnumerable<string> ValidateProductosTerminados()
        {
            if (ProductosTerminados == null)
                yield break;

            // The PorcentajeCoste values must add up to exactly 100. Rows of 60 and 40 pass, while
            // 60 and 30 give 90 and fail. Decimal sums are exact, so three rows of 33.33 give
            // 99.99 and also fail. An empty collection sums to 0, so it yields this message too.
            var totalPorcentaje = ProductosTerminados.Sum(pt => pt.PorcentajeCoste);
            if (totalPorcentaje != 100)
                yield return AppResource.Escandallos_ProductosTerminadosPorcentajeCosteIncorrecto;

            // The percentage message, if any, comes before the per-product messages, which carry
            // the Escandallos_ProductosTerminadosConErrores prefix.
            foreach (var productoTerminado in ProductosTerminados)
            {
                var errores = productoTerminado.ValidateEntity();
                if (errores.Any())
                {
                    foreach (var error in errores)
                    {
                        yield return AppResource.Escandallos_ProductosTerminadosConErrores + " " + error;
                    }
                }
            }
        }

        /// <summary>
        /// Follows the same pattern as ValidateRecursos, with Escandallos_MateriasPrimasConErrores
        /// as the prefix. Raw materials have no total check.
        /// </summary>
        private IEnumerable<string> ValidateMateriasPrimas()
        {
            if (MateriasPrimas == null)
                yield break;

            foreach (var materiaPrima in MateriasPrimas)
            {
                var errores = materiaPrima.ValidateEntity();
                if (errores.Any())
                {
                    foreach (var error in errores)
                    {
                        yield return AppResource.Escandallos_MateriasPrimasConErrores + " " + error;
                    }
                }
            }
        }

        #endregion Métodos privados
    }
}
