/*
 * Gathers the data for one container's summary: name, code, description, start date, product and
 * its percentage, current lot, contained quantity, capacity limits and group id. It also holds
 * collections of AnaliticaValorEntity and OperacionEntity. Each setter stores its value and calls
 * OnPropertyChanged for that property only. No derived text is built here, and ValidateEntity is
 * not overridden.
 */
using Rendara.StandardEntities;
using BravoVia.Model.EntidadesQuatera.Analiticas;
using BravoVia.Model.Operaciones.EntidadQuatera;
using System;
using System.Collections.ObjectModel;

namespace BravoVia.Model.EntidadesQuatera.Envases
{
    public class FichaEnvaseEntity : SearcherEntidad
    {       
        private string _nombre;
        private string _codigoEnvase;
        private string _descripcion;
        private DateTime? _fechaInicio;
        private string _producto;
        /// <summary>
        /// An int, so the percentage is a whole number, and nothing here limits its range.
        /// </summary>
        private int _porcientoProducto;
        private string _loteActual;
        /// <summary>
        /// These non-nullable decimals default to 0, so an unset quantity or capacity reads as 0
        /// rather than null as in EnvasesEntity. Nothing here checks that the contained quantity
        /// stays within the capacity or the maximum fill.
        /// </summary>
        private decimal _cantidadContenida;
        private decimal _litrosCapacidad;
        private decimal _litrosMaximoLlenado;
        /// <summary>
        /// Both collections start null and are replaced only through their setters, which announce
        /// the new reference. Additions and removals inside a collection are reported by the
        /// ObservableCollection itself.
        /// </summary>
        private ObservableCollection<AnaliticaValorEntity> _Analiticas;
        private ObservableCollection<OperacionEntity> _operaciones;
        private int _idGrupoEnvase;

        public string Nombre
        {
            get { return _nombre; }
            set { _nombre = value; OnPropertyChanged(nameof(Nombre)); }
        }

        public string CodigoEnvase
        {
            get { return _codigoEnvase; }
            set { _codigoEnvase = value; OnPropertyChanged(nameof(CodigoEnvase)); }
        }

        public string Descripcion
        {
            get { return _descripcion; }
            set { _descripcion = value; OnPropertyChanged(nameof(Descripcion)); }
        }

        public DateTime? FechaInicio
        {
            get { return _fechaInicio; }
            set { _fechaInicio = value; OnPropertyChanged(nameof(FechaInicio)); }
        }

        public string Producto
        {
            get { return _producto; }
            set { _producto = value; OnPropertyChanged(nameof(Producto)); }
        }
        
        public int PorcientoProducto
        {
            get { return _porcientoProducto; }
            set { _porcientoProducto = value; OnPropertyChanged(nameof(PorcientoProducto)); }
        }

        public string LoteActual
        {
            get { return _loteActual; }
            set { _loteActual = value; OnPropertyChanged(nameof(LoteActual)); }
        }

        public decimal CantidadContenida
        {
            get { return _cantidadContenida; }
            set { _cantidadContenida = value; OnPropertyChanged(nameof(CantidadContenida)); }
        }

        public decimal LitrosCapacidad
        {
            get { return _litrosCapacidad; }
            set { _litrosCapacidad = value; OnPropertyChanged(nameof(LitrosCapacidad)); }
        }

        public decimal LitrosMaximoLlenado
        {
            get { return _litrosMaximoLlenado; }
            set { _litrosMaximoLlenado = value; OnPropertyChanged(nameof(LitrosMaximoLlenado)); }
        }

        public ObservableCollection<AnaliticaValorEntity> Analiticas
        {
            get { return _Analiticas; }
            set { _Analiticas = value; OnPropertyChanged(nameof(Analiticas)); }
        }

        public int IdGrupoEnvase
        {
            get { return _idGrupoEnvase; }
            set { _idGrupoEnvase = value; OnPropertyChanged(nameof(IdGrupoEnvase)); }
        }

        public ObservableCollection<OperacionEntity> Operaciones
        {
            get { return _operaciones; }
            set { _operaciones = value; OnPropertyChanged(nameof(Operaciones)); }
        }

        /// <summary>
        /// Shows the numeric Id, unlike EnvasesEntity, which shows its name and code.
        /// </summary>
        public override string DisplayValue => Id.ToString();

    }
}
