using Azure;
using Azure.Storage.Blobs;
using Azure.Storage.Blobs.Models;
using Rendara.XamarinSqlite;
using System;
using System.IO;
using System.Threading.Tasks;

namespace Rendara.AzureStorage
{
    /// <summary>
    /// Ficheros en Azure Storage: un contenedor por suscripción.
    /// </summary>
    public static class AzureStorage
    {
        public enum StorageAccount
        {
            Default
        }

        /// <summary>
        /// Cadena de conexión de la cuenta; se puede fijar con la variable de entorno BRAVOVIA_STORAGE.
        /// </summary>
        public static string CadenaConexion = Environment.GetEnvironmentVariable("BRAVOVIA_STORAGE") ?? "UseDevelopmentStorage=true";

        private static BlobClient Blob(StorageAccount account, string container, string blobPath)
        {
            return new BlobContainerClient(CadenaConexion, container).GetBlobClient(blobPath);
        }

        /// <summary>
        /// Sube el contenido, creando el contenedor si no existe; false si el servicio lo rechaza.
        /// </summary>
        public static async Task<bool> CargarBlob(StorageAccount account, string container, string blobPath, Stream content, string contentType)
        {
            try
            {
                await new BlobContainerClient(CadenaConexion, container).CreateIfNotExistsAsync();
                await Blob(account, container, blobPath).UploadAsync(content, new BlobUploadOptions { HttpHeaders = new BlobHttpHeaders { ContentType = contentType } });
                return true;
            }
            catch (RequestFailedException)
            {
                return false;
            }
        }

        /// <summary>
        /// El contenido del blob, o null si no existe.
        /// </summary>
        public static async Task<byte[]> ObtenerBlob(StorageAccount account, string container, string blobPath)
        {
            var blob = Blob(account, container, blobPath);
            if (!await blob.ExistsAsync())
                return null;
            return (await blob.DownloadContentAsync()).Value.Content.ToArray();
        }
    }

    /// <summary>
    /// Envía la base de datos local del dispositivo para su diagnóstico.
    /// </summary>
    public class DiagnosticoService
    {
        public async Task<bool> EnviarDatosDiagnostico(string nombreApp, string fileName, string filePath, string suscripcion, int numeroDispositivo)
        {
            // Las filas aún en el WAL pasan al fichero principal antes de leerlo.
            using (await SqliteDatabaseCreatorService.Mutex.LockAsync())
            {
                await SqliteDatabaseCreatorService.Conexion.ExecuteScalarAsync<int>("PRAGMA wal_checkpoint(TRUNCATE)");
            }
            using (var fichero = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                return await AzureStorage.CargarBlob(AzureStorage.StorageAccount.Default, suscripcion.ToLower(), $"{nombreApp}/{numeroDispositivo}/{fileName}", fichero, "application/octet-stream");
            }
        }
    }
}
