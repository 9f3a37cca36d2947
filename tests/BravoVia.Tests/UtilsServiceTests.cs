/*
 * Tests of UtilsService's public rules through one shared instance: unit price and line and
 * document valuation, the modulo-10 check digit, the NIF, CIF and NIE checks, enum descriptions,
 * and a sale's QR code, which is decoded back with ZXing. Further tests cover the base64, stream,
 * image and bitmap conversions, an upload to Azure Storage, and email sending through the web
 * service against the API server that Programa starts. Documento and Detalle hold only
 * auto-properties, so whatever the service writes into them can be read back and compared.
 */
using System;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Rendara.StandardEntitiesBase;
using Rendara.Utils;
using Rendara.XamarinLogBase;
using Rendara.XamarinViewModelsBase;
using SkiaSharp;
using Xamarin.Forms;
using Xunit;
using ZXing;
using ZXing.Common;

namespace BravoVia.Tests
{
    /// <summary>
    /// Job 22: the public rules of Rendara.Utils.UtilsService.
    /// </summary>
    public class UtilsServiceTests
    {
        class Documento : IEntidadDocumento
        {
            public bool ImpuestosIncluidos { get; set; }
            public decimal TotalBaseImponible { get; set; }
            public decimal TotalBruto { get; set; }
            public decimal TotalImporte { get; set; }
            public decimal TotalImpuesto { get; set; }
            public decimal TotalDescuento { get; set; }
        }

        /// <summary>
        /// Only the first five properties are set by the tests; ValorarDetalle fills Bruto,
        /// Descuento, BaseImponible, Impuestos and Importe.
        /// </summary>
        class Detalle : IEntidadDocumentoDetalle
        {
            public decimal Unidades { get; set; }
            public decimal PrecioUnidad { get; set; }
            public decimal PorcentajeImpuesto { get; set; }
            public decimal DescuentoUnidad { get; set; }
            public decimal DescuentoPorcentaje { get; set; }
            public decimal Bruto { get; set; }
            public decimal Descuento { get; set; }
            public decimal BaseImponible { get; set; }
            public decimal Impuestos { get; set; }
            public decimal Importe { get; set; }
        }

        // As the app does: the log manager is registered before the service is built.
        static readonly UtilsService S = Crear();

        /// <summary>
        /// Parses with the invariant culture, so expected values written with a dot mean the same
        /// on any machine.
        /// </summary>
        static decimal D(string v) => decimal.Parse(v, CultureInfo.InvariantCulture);

        /// <summary>
        /// Runs once, when the class is first used, so every test shares the same S.
        /// </summary>
        static UtilsService Crear()
        {
            Locator.Instance.Register<ILogManager, Rendara.XamarinLog.LogManager>();
            return new UtilsService();
        }

        /// <summary>
        /// First row: 121 / 1.21 = 100. Decimal equality ignores scale, so "100.000000" matches 100
        /// exactly. In the third row, 1 + (-100)/100 is zero.
        /// </summary>
        [Theory]
        [InlineData("121", "21", true, "100.000000")]   // taxes included: pre-tax unit price
        [InlineData("121", "21", false, "121")]         // taxes excluded: as given
        [InlineData("121", "-100", true, "121")]        // division throws: as given
        public void CalcularPrecioUnidad_QuitaElImpuestoSoloSiEstaIncluido(string precio, string pct, bool incluidos, string esperado)
        {
            Assert.Equal(D(esperado), S.CalcularPrecioUnidad(D(precio), D(pct), incluidos));
        }

        /// <summary>
        /// First row: bruto 2 × 10 = 20; descuento 2 × 1 plus 10% of 20 = 4; base 16; impuestos 16
        /// × 0.21 = 3.36; importe 19.36. Negative discounts add nothing, and with taxes included
        /// the price and the unit discount lose their tax first (12.10 → 10, 1.21 → 1).
        /// </summary>
        [Theory]
        // units, price, tax %, unit discount, % discount, taxes included -> bruto, descuento, base, impuestos, importe
        [InlineData("2", "10", "21", "1", "10", false, "20", "4", "16", "3.36", "19.36")]
        [InlineData("2", "10", "21", "-1", "-10", false, "20", "0", "20", "4.20", "24.20")]
        [InlineData("2", "12.10", "21", "0", "0", true, "20", "0", "20", "4.20", "24.20")]
        [InlineData("2", "12.10", "21", "1.21", "0", true, "20", "2.00", "18.00", "3.78", "21.78")]
        [InlineData("2", "12.10", "21", "0", "10", true, "20", "2", "18", "3.78", "21.78")]
        public void ValorarDetalle_CalculaBrutoDescuentosBaseEImpuestos(string uds, string precio, string pct, string dtoUd, string dtoPct, bool incluidos,
            string bruto, string descuento, string baseImp, string impuestos, string importe)
        {
            var d = new Detalle { Unidades = D(uds), PrecioUnidad = D(precio), PorcentajeImpuesto = D(pct), DescuentoUnidad = D(dtoUd), DescuentoPorcentaje = D(dtoPct) };

            // The line is filled in place and returned as the same instance.
            Assert.Same(d, S.ValorarDetalle(new Documento { ImpuestosIncluidos = incluidos }, d));
            Assert.Equal(Array.ConvertAll(new[] { bruto, descuento, baseImp, impuestos, importe }, D), new[] { d.Bruto, d.Descuento, d.BaseImponible, d.Impuestos, d.Importe });
        }

        [Fact]
        public void ValorarDocumento_SumaLasLineasYRedondeaAlejandoDeCero()
        {
            // Sums before rounding to two places: bruto 15.005 → 15.01, descuento 1.005 → 1.01,
            // base 14.005 → 14.01, impuestos 2.9425 → 2.94, importe 16.9475 → 16.95. Rounding to
            // even would give 15.00 for the first.
            var lineas = new[]
            {
                new Detalle { Bruto = 10.004m, Descuento = 1.0025m, BaseImponible = 9.0m, Impuestos = 1.8925m, Importe = 10.8925m },
                new Detalle { Bruto = 5.001m, Descuento = 0.0025m, BaseImponible = 5.005m, Impuestos = 1.05m, Importe = 6.055m },
            };

            // The starting TotalBruto of 99 is replaced, not added to.
            var doc = (Documento)S.ValorarDocumento(new Documento { TotalBruto = 99 }, lineas);

            Assert.Equal(new[] { 15.01m, 1.01m, 14.01m, 2.94m, 16.95m }, new[] { doc.TotalBruto, doc.TotalDescuento, doc.TotalBaseImponible, doc.TotalImpuesto, doc.TotalImporte });

            // With null lines, every total is set to zero.
            doc = (Documento)S.ValorarDocumento(doc, null);
            Assert.Equal(new decimal[5], new[] { doc.TotalBruto, doc.TotalDescuento, doc.TotalBaseImponible, doc.TotalImpuesto, doc.TotalImporte });
        }

        /// <summary>
        /// First row, from the right: 3·3 + 9·1 + 3·3 + 3·1 + 3·3 + 1·1 + 8·3 + 3·1 + 6·3 + 0 + 0 +
        /// 4·1 = 89, so the digit is 10 − 9 = 1. For "55", 15 + 5 = 20 leaves remainder 0.
        /// </summary>
        [Theory]
        [InlineData("400638133393", "4006381333931")]   // weights 3,1 from the right
        [InlineData("55", "550")]                       // remainder 0 gives digit 0, not 10
        [InlineData("", "0")]
        [InlineData("12A4", "12A4")]                    // a non-digit: unchanged
        public void CalcularDigitoControl_AnadeElDigitoModulo10(string codigo, string esperado)
        {
            Assert.Equal(esperado, S.CalcularDigitoControl(codigo));
        }

        /// <summary>
        /// 12345678 leaves remainder 14 when divided by 23, and Z is the letter the valid rows
        /// expect for it. A null NIF counts as valid.
        /// </summary>
        [Theory]
        [InlineData("12345678Z", true)]
        [InlineData("12.345.678-z", true)]   // separators dropped, lowercase accepted
        [InlineData(null, true)]
        [InlineData("12345678A", false)]     // wrong control letter
        [InlineData("1234567Z", false)]      // length
        [InlineData("1234567AZ", false)]     // not 8 digits
        public void ValidateNif_CompruebaLongitudFormatoYLetra(string nif, bool valido)
        {
            Assert.Equal(valido, S.ValidateNif(nif));
        }

        /// <summary>
        /// For 5881850, the even positions give 8 + 1 + 5 = 14 and the doubled odd positions give 1
        /// + 7 + 7 + 0 = 15 after their digits are summed. The total is 29, so the control is 10 −
        /// 9 = 1, written as digit 1 or as letter A.
        /// </summary>
        [Theory]
        [InlineData("A58818501", true)]      // A, B, E, H: control digit
        [InlineData("A5881850A", false)]
        [InlineData("A58818502", false)]
        [InlineData("Q5881850A", true)]      // K, P, Q, S: control letter
        [InlineData("Q58818501", false)]
        [InlineData("G58818501", true)]      // others: either
        [InlineData("G5881850A", true)]
        [InlineData("G5881850B", false)]
        [InlineData("B00000000", true)]      // sum 0: control 0
        [InlineData("A5881850", false)]      // length
        [InlineData(null, false)]
        public void ValidateCif_CompruebaElControlSegunLaPrimeraLetra(string cif, bool valido)
        {
            Assert.Equal(valido, S.ValidateCif(cif));
        }

        /// <summary>
        /// Y1234567 becomes 11234567, remainder 10 by 23, which matches X; Z1234567 becomes
        /// 21234567, remainder 1, which matches R. A null NIE counts as valid.
        /// </summary>
        [Theory]
        [InlineData("X1234567L", true)]      // X adds nothing
        [InlineData("Y1234567X", true)]      // Y adds 10000000
        [InlineData("Z1234567R", true)]      // Z adds 20000000
        [InlineData(null, true)]
        [InlineData("X1234567R", false)]     // wrong control letter
        [InlineData("A1234567L", false)]     // first letter not allowed
        [InlineData("X123456L", false)]      // length
        public void ValidateNie_SumaElPrefijoDeLaLetraYCompruebaElControl(string nie, bool valido)
        {
            Assert.Equal(valido, S.ValidateNie(nie));
        }

        /// <summary>
        /// An undefined value gives its number as text. Text that matches no description fails,
        /// even the member name "png", and a type that is not an enum throws a different exception.
        /// </summary>
        [Fact]
        public void Descripciones_DeMimeTypesEnum()
        {
            Assert.Equal("image/png", S.GetDescription(MimeTypesEnum.png));
            Assert.Equal("99", S.GetDescription((MimeTypesEnum)99));
            Assert.Equal(MimeTypesEnum.jpeg, S.GetValueFromDescription<MimeTypesEnum>("image/jpeg"));
            Assert.Throws<ArgumentException>(() => S.GetValueFromDescription<MimeTypesEnum>("png"));
            Assert.Throws<InvalidOperationException>(() => S.GetValueFromDescription<int>("image/png"));
        }

        [Fact]
        public void GetQRVenta_DaUnPngQueSeLeeComoElTextoDeLaVenta()
        {
            // In the decoded text the fields are separated by "$TICKET$" in this order:
            // subscription, series, sale number, point of sale and time. One second after midnight
            // on 1 January 1970 appears as 1000.
            var png = S.GetQRVenta("S", "P", 15, new DateTime(1970, 1, 1, 0, 0, 1), 3);

            // The copy to Bgra8888 makes the bitmap's bytes match the BGRA32 format handed to the
            // luminance source.
            using (var bmp = SKBitmap.Decode(png).Copy(SKColorType.Bgra8888))
            {
                var luminancia = new RGBLuminanceSource(bmp.Bytes, bmp.Width, bmp.Height, RGBLuminanceSource.BitmapFormat.BGRA32);
                var leido = new ZXing.QrCode.QRCodeReader().decode(new BinaryBitmap(new HybridBinarizer(luminancia)));
                Assert.Equal("$TICKET$S$TICKET$3$TICKET$15$TICKET$P$TICKET$1000$TICKET$", leido.Text);
            }
        }

        /// <summary>
        /// Each row leaves out one required value (empty subscription, null point of sale, zero
        /// sale number, zero series).
        /// </summary>
        [Theory]
        [InlineData("", "P", 15, 3)]
        [InlineData("S", null, 15, 3)]
        [InlineData("S", "P", 0, 3)]
        [InlineData("S", "P", 15, 0)]
        public void GetQRVenta_SinUnDatoObligatorioDaNull(string suscripcion, string puntoVenta, long numVenta, int serie)
        {
            Assert.Null(S.GetQRVenta(suscripcion, puntoVenta, numVenta, DateTime.Now, serie));
        }

        [Fact]
        public async Task Conversiones_Base64StreamEImagen_IdaYVuelta()
        {
            // 250 covers a byte above 127.
            var datos = new byte[] { 1, 2, 3, 250 };
            var base64 = Convert.ToBase64String(datos);

            Assert.Equal(datos, S.ConvertFromStringToArrayByte(base64));
            // Text that is not valid base64 gives null instead of throwing.
            Assert.Null(S.ConvertFromStringToArrayByte("no es base64"));
            Assert.Equal(datos, ((MemoryStream)S.ConvertFromArrayByteToStream(datos)).ToArray());

            // Reading the stream twice shows that each load gives a readable stream with the full
            // data again.
            var imagen = (StreamImageSource)S.ConvertFromStringToImageSource(base64);
            var leido = new MemoryStream();
            (await imagen.Stream(CancellationToken.None)).CopyTo(leido);
            Assert.Equal(datos, leido.ToArray());
            // Loaded again, as when the view is drawn anew, the image gives the same bytes.
            leido = new MemoryStream();
            (await imagen.Stream(CancellationToken.None)).CopyTo(leido);
            Assert.Equal(datos, leido.ToArray());
        }

        [Fact]
        public void Conversiones_ABitmap_IdaYVuelta()
        {
            byte[] png;
            // A 3×2 all-red PNG. GetPixel(2, 1) checks its last pixel, and both its size and color
            // must come back.
            using (var origen = new SKBitmap(3, 2))
            {
                origen.Erase(SKColors.Red);
                png = SKImage.FromBitmap(origen).Encode(SKEncodedImageFormat.Png, 100).ToArray();
            }

            var bmp = S.ConvertFromStringToSKBitmap(Convert.ToBase64String(png));
            Assert.Equal((3, 2, SKColors.Red), (bmp.Width, bmp.Height, bmp.GetPixel(2, 1)));
            Assert.Null(S.ConvertFromStringToSKBitmap("no es base64"));
            // Bytes that are not an image also give null, through the overload that takes a byte
            // array.
            Assert.Null(S.ConvertFromStringToSKBitmap(new byte[] { 1, 2, 3 }));
        }

        [Theory]
        [InlineData("foto")]
        [InlineData("foto.exe")]
        public async Task SendFileToAzure_RechazaUnaExtensionDesconocida(string nombre)
        {
            // A name with no extension or an unknown one returns false.
            Assert.False(await S.SendFileToAzure("suscripcion", new byte[] { 1 }, nombre, "modulo"));
        }
    

        [Fact]
        public async Task SendFileToAzure_SubeElFicheroAlContenedorDeLaSuscripcion()
        {
            // The subscription "Bodega" goes to the container "bodega", and the blob path joins
            // the module, subfolder and file name: modulo/sub/foto.png.
            Assert.True(await S.SendFileToAzure("Bodega", new byte[] { 1, 2, 3 }, "foto.png", "modulo", "sub"));
            Assert.Equal(new byte[] { 1, 2, 3 }, await Rendara.AzureStorage.AzureStorage.ObtenerBlob(Rendara.AzureStorage.AzureStorage.StorageAccount.Default, "bodega", "modulo/sub/foto.png"));
        }

        [Fact]
        public async Task EnvioEmail_LoEntregaAlServidorConElTokenDeLaSesion()
        {
            using var programa = new Programa();
            // Points the web service at this test's server before it is registered and resolved.
            Environment.SetEnvironmentVariable("BRAVOVIA_API_URL", programa.Api);
            Locator.Instance.Register<Rendara.XamarinServiciosWebExtensionBase.IBaseWebService, BravoVia.Services.WebService.WebService>();
            var sesion = await new System.Net.Http.HttpClient().GetStringAsync(programa.Api + "/api/v2/seguridadinternet/login?suscripcion=bodega&usuario=ana&password=1234");
            // The session token is the "response" field of the login answer.
            var token = Newtonsoft.Json.Linq.JObject.Parse(sesion)["response"].ToString();

            Assert.True(await S.EnvioEmail("cuerpo", "asunto", "ana@bodega.es", new[] { "luis@bodega.es" }, token));
            // A token the server does not accept makes the send return false.
            Assert.False(await S.EnvioEmail("cuerpo", "asunto", "ana@bodega.es", new[] { "luis@bodega.es" }, "caducado"));
            // The web service takes a model as the message too, not only a JObject.
            var mensaje = new { mailItem = new System.Net.Mail.MailMessage("ana@bodega.es", "luis@bodega.es", "asunto", "cuerpo"), origen = 1 };
            Assert.True(await Locator.Instance.Resolve<Rendara.XamarinServiciosWebExtensionBase.IBaseWebService>().EnvioEmail("/api/v3/comunicacion/sendemail", token, mensaje));
        }

        [Fact]
        public async Task ServicioWeb_SinConexion_DaNullOLanzaSiSePideLaExcepcion()
        {
            // Takes a free port and closes it at once, so the URL points to a port where nothing
            // listens.
            var puerto = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            puerto.Start();
            Environment.SetEnvironmentVariable("BRAVOVIA_API_URL", "http://127.0.0.1:" + ((System.Net.IPEndPoint)puerto.LocalEndpoint).Port);
            puerto.Stop();
            var servicio = new BravoVia.Services.WebService.WebService();

            // When the connection fails, passing false gives null, and passing true lets the
            // exception reach the caller.
            Assert.Null(await servicio.GetServiceBaseV2(() => servicio.Instance.GetTokenUsuario("t"), false));
            await Assert.ThrowsAnyAsync<Exception>(() => servicio.GetServiceBaseV2(() => servicio.Instance.GetTokenUsuario("t"), true));
        }
    }
}
