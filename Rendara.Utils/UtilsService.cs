/*
 * Computes line and document amounts for sales documents, validates Spanish NIF, NIE and CIF check
 * characters, appends mod-10 barcode check digits, maps enums to and from Description text, and
 * provides email, QR, image conversion and blob upload helpers. Pricing is a pipeline:
 * ValorarDetalle derives a net unit price, then gross, discounts, tax base, tax and total on each
 * detail, and ValorarDocumento only sums the stored detail fields, so every detail must be valued
 * first. The check-letter validators share DeleteInvalidChars and GetLetter. Many methods catch
 * exceptions and then log or return a fallback (unchanged input, zero, null, empty or false)
 * instead of throwing.
 */
using Rendara.UtilsBase;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Net.Mail;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading.Tasks;


using Xamarin.Forms;

using System.Security.Cryptography;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using QRCoder;
using SkiaSharp;
using Rendara.XamarinViewModelsBase;
using Rendara.XamarinLogBase;
using Rendara.AzureStorage;
using Rendara.XamarinServiciosWebExtensionBase;

namespace Rendara.Utils
{
    /// <summary>
    /// Implementación de métodos comunes para las aplicaciones de lercanía de comercio
    /// </summary>
    public class UtilsService : IUtilsService
    {
        /// <summary>
        /// Removes tax from a tax-inclusive price, e.g. 121 at 21% gives 121 / 1.21 = 100.000000,
        /// rounded to six decimals; when taxes are not included the price is returned as given. If
        /// the division fails (a rate of -100) the error is logged and the input price comes back.
        /// </summary>
        public decimal CalcularPrecioUnidad(decimal precio, decimal porcentajeImpuesto, bool impuestosIncluidos)
        {
            decimal PrecioUnidad = precio;
            try
            {
                if (impuestosIncluidos)
                {
                    PrecioUnidad = Math.Round(precio / (1 + (porcentajeImpuesto / 100)), 6, MidpointRounding.AwayFromZero);
                }
            }
            catch (Exception ex)
            {
                LogManager.WriteLogErr(typeof(UtilsService).ToString(), "CalcularPrecioUnidad", ex);
            }

            return PrecioUnidad;
        }

        /// <summary>
        /// Tax for a detail whose BaseImponible is already set. Without included taxes it is
        /// BaseImponible times the rate, e.g. 200 at 21% is 42.00. With included taxes it is what
        /// remains of the tax-inclusive total after discounts and the base, so BaseImponible plus
        /// Impuestos adds back to what the customer pays.
        /// </summary>
        public decimal CalculoImpuestos(Rendara.StandardEntitiesBase.IEntidadDocumentoDetalle detalle, bool impuestosIncluidos)
        {
            decimal Impuestos = default(decimal);

            try
            {
                if (impuestosIncluidos)
                {
                    // Both discounts are recomputed here on the tax-inclusive PrecioUnidad and
                    // DescuentoUnidad, each rounded to cents.
                    decimal totalDescuentoUnidades = Math.Round(detalle.Unidades * detalle.DescuentoUnidad, 2, MidpointRounding.AwayFromZero);
                    decimal totalDescuentoPorcentaje = Math.Round(detalle.Unidades * detalle.PrecioUnidad / 100 * detalle.DescuentoPorcentaje, 2, MidpointRounding.AwayFromZero);
                    decimal totalDescuento = totalDescuentoUnidades + totalDescuentoPorcentaje;
                    // Example: 2 units at 121 with a 10% discount and BaseImponible 180 gives 242
                    // - 24.20 - 180 = 37.80. This rounding uses the default midpoint mode (to
                    // even), unlike the away-from-zero rounding used elsewhere.
                    Impuestos = Math.Round(detalle.Unidades * detalle.PrecioUnidad - totalDescuento - detalle.BaseImponible, 2);
                }
                else
                {
                    Impuestos = Math.Round(detalle.BaseImponible / 100 * detalle.PorcentajeImpuesto, 2, MidpointRounding.AwayFromZero);
                }
            }
            catch (Exception ex)
            {
                LogManager.WriteLogErr(typeof(UtilsService).ToString(), "CalculoImpuestos", ex);
            }


            return Impuestos;
        }
        /// <summary>
        /// Percentage discount taken from Bruto, so Bruto must be set first; 200 at 10% gives 20.
        /// The result is not rounded, and a zero or negative percentage yields 0.
        /// </summary>
        public decimal CalcularDescuentoPorcentaje(Rendara.StandardEntitiesBase.IEntidadDocumentoDetalle detalle)
        {
            decimal Descuento = default(decimal);

            try
            {
                if (detalle.DescuentoPorcentaje > 0)
                {
                    Descuento = (detalle.Bruto / 100) * detalle.DescuentoPorcentaje;
                }
            }
            catch (Exception ex)
            {
                LogManager.WriteLogErr(typeof(UtilsService).ToString(), "CalcularDescuentoPorcentaje", ex);
            }

            return Descuento;
        }

        /// <summary>
        /// Total per-unit discount for the detail, not rounded. With included taxes the discount
        /// amount is treated as tax-inclusive and the tax is stripped: 2 units, 21%, discount 1.21
        /// gives 2 / 1.21 * 1.21 = 2. A zero or negative DescuentoUnidad yields 0.
        /// </summary>
        public decimal CalcularDescuentoUnidad(Rendara.StandardEntitiesBase.IEntidadDocumentoDetalle detalle, bool impuestosIncluidos)
        {
            decimal Descuento = default(decimal);

            try
            {
                if (detalle.DescuentoUnidad > 0)
                {
                    if (impuestosIncluidos)
                    {
                        Descuento = ((detalle.Unidades / (1 + (detalle.PorcentajeImpuesto / 100)))) * detalle.DescuentoUnidad;
                    }
                    else
                    {
                        Descuento = detalle.Unidades * detalle.DescuentoUnidad;
                    }
                }
            }
            catch (Exception ex)
            {
                LogManager.WriteLogErr(typeof(UtilsService).ToString(), "CalcularDescuentoUnidad", ex);
            }
            return Descuento;
        }
        /// <summary>
        /// Values one detail in place and returns the same object. detalle.PrecioUnidad is left as
        /// entered; the net price lives only in a local value, which CalculoImpuestos relies on
        /// when it rebuilds the tax-inclusive total. If a step throws, fields assigned before it
        /// keep their new values.
        /// </summary>
        public Rendara.StandardEntitiesBase.IEntidadDocumentoDetalle ValorarDetalle(Rendara.StandardEntitiesBase.IEntidadDocumento documento, Rendara.StandardEntitiesBase.IEntidadDocumentoDetalle detalle)
        {
            try
            {

                decimal DescuentoUnidades = default(decimal);
                decimal DescuentoPorcentaje = default(decimal);
                decimal PrecioUnidad = default(decimal);

                PrecioUnidad = CalcularPrecioUnidad(detalle.PrecioUnidad, detalle.PorcentajeImpuesto, documento.ImpuestosIncluidos);


                // Bruto must be assigned before the percentage discount, which reads it; it stays
                // unrounded here.
                detalle.Bruto = PrecioUnidad * detalle.Unidades;
                DescuentoUnidades = CalcularDescuentoUnidad(detalle, documento.ImpuestosIncluidos);
                DescuentoPorcentaje = CalcularDescuentoPorcentaje(detalle);
                detalle.Descuento = DescuentoPorcentaje + DescuentoUnidades;
                // BaseImponible uses the unrounded discount sum; Descuento itself is rounded to
                // cents only at the last step.
                detalle.BaseImponible = Math.Round(detalle.Bruto - detalle.Descuento, 2, MidpointRounding.AwayFromZero);
                // Runs after BaseImponible is set because the tax depends on it. Example: 2 units
                // at 121 with 21% included and 10% off gives Bruto 200, Descuento 20,
                // BaseImponible 180, Impuestos 37.80, Importe 217.80.
                detalle.Impuestos = CalculoImpuestos(detalle, documento.ImpuestosIncluidos);
                detalle.Importe = detalle.BaseImponible + detalle.Impuestos;
                detalle.Descuento = Math.Round(detalle.Descuento, 2, MidpointRounding.AwayFromZero);
            }
            catch (Exception ex)
            {
                LogManager.WriteLogErr(typeof(UtilsService).ToString(), "ValorarDetalle", ex);
            }
            return detalle;
        }
        /// <summary>
        /// Totals the stored fields of the details into the document and rounds each total to
        /// cents; it does not revalue the details. A null or empty list sets every total to 0.
        /// </summary>
        public Rendara.StandardEntitiesBase.IEntidadDocumento ValorarDocumento(Rendara.StandardEntitiesBase.IEntidadDocumento documento, IEnumerable<Rendara.StandardEntitiesBase.IEntidadDocumentoDetalle> detalles)
        {
            try
            {

                decimal BaseImponible = default(decimal);
                decimal Impuestos = default(decimal);
                decimal Bruto = default(decimal);
                decimal Importe = default(decimal);
                decimal Descuento = default(decimal);


                if (detalles != null && detalles.Any())
                {
                    foreach (var detalle in detalles)
                    {
                        BaseImponible += detalle.BaseImponible;
                        Impuestos += detalle.Impuestos;
                        Bruto += detalle.Bruto;
                        Importe += detalle.Importe;
                        Descuento += detalle.Descuento;
                    }
                }

                documento.TotalBaseImponible = Math.Round(BaseImponible, 2, MidpointRounding.AwayFromZero);
                documento.TotalBruto = Math.Round(Bruto, 2, MidpointRounding.AwayFromZero);
                documento.TotalImporte = Math.Round(Importe, 2, MidpointRounding.AwayFromZero);
                documento.TotalImpuesto = Math.Round(Impuestos, 2, MidpointRounding.AwayFromZero);
                documento.TotalDescuento = Math.Round(Descuento, 2, MidpointRounding.AwayFromZero);
            }
            catch (Exception ex)
            {
                LogManager.WriteLogErr(typeof(UtilsService).ToString(), "ValorarDocumento", ex);
            }
            return documento;
        }

        /// <summary>
        /// Resolved once in the constructor and used by the catch blocks of the calculation
        /// methods.
        /// </summary>
        protected Rendara.XamarinLogBase.ILogManager LogManager;

        /// <summary>
        /// Needs ILogManager registered with Locator before construction; the resolve is not
        /// guarded.
        /// </summary>
        public UtilsService()
        {
            LogManager = Locator.Instance.Resolve<ILogManager>();
        }

        /// <summary>
        /// Appends a mod-10 check digit. Digits are weighted from the right, 3 then 1 alternately:
        /// for "123", 3*3 + 2*1 + 1*3 = 14, and (10 - 4) % 10 = 6 gives "1236".
        /// </summary>
        public string CalcularDigitoControl(string codigoBarras)
        {
            try
            {
                int sumaPonderaciones = 0;
                int digitoControl;
                for (int i = codigoBarras.Length; i > 0; i--)
                {
                    int digito = Convert.ToInt32(codigoBarras.Substring((i - 1), 1));
                    if (((codigoBarras.Length - i) + 1) % 2 != 0)
                    {
                        sumaPonderaciones += (digito * 3);
                    }
                    else
                    {
                        sumaPonderaciones += digito;
                    }
                }
                // The outer % 10 turns a sum already divisible by 10 into digit 0 instead of 10.
                digitoControl = (10 - (sumaPonderaciones % 10)) % 10;
                codigoBarras += digitoControl;
                return codigoBarras;
            }
            catch (Exception)
            {
                // A non-digit character makes Convert throw, so the code comes back without a
                // check digit; null comes back as null.
                return codigoBarras;
            }
        }

        /// <summary>
        /// Validación del NIF.
        /// </summary>
        /// <param name="nif">NIF y/o CIF</param>
        /// <returns>Indica si el identificador es válido</returns>
        public bool ValidateNif(string nif)
        {
            // Null or empty input returns true; only a non-empty value is checked. Separators are
            // stripped and letters uppercased, then eight digits and a final letter are required,
            // and the letter must equal GetLetter of the number: 12345678 % 23 = 14 gives
            // "12345678Z".
            if (!string.IsNullOrEmpty(nif))
            {
                nif = DeleteInvalidChars(nif);
                if (nif.Length != 9) return false;

                // The pattern is anchored only at the end; with the length fixed at 9 it admits
                // exactly eight digits followed by one letter from the table.
                if (!Regex.IsMatch(nif, @"[0-9]{8,10}[TRWAGMYFPDXBNJZSQVHLCKET]$")) return false;

                int numero;
                int.TryParse(nif.Substring(0, 8), out numero);

                if (nif.LastOrDefault().ToString() != GetLetter(numero))
                {
                    return false;
                }
            }
            return true;
        }

        public bool ValidateCif(string cif)
        {
            // Unlike the NIF and NIE checks, null or empty input returns false. The seven
            // characters after the first letter form the number, a non-numeric run parses as 0,
            // and the last character is the control.
            bool isValid = false;

            if (!string.IsNullOrEmpty(cif))
            {
                cif = DeleteInvalidChars(cif).ToUpper();

                if (cif.Length != 9) return false;

                string primeraLetra = cif.Substring(0, 1);

                string ultimoCaracter = cif.Substring(8, 1);

                int idPoblacion;

                int.TryParse(cif.Substring(1, 7), out idPoblacion);

                // The control digit indexes this table, so 0 maps to J, 1 to A and so on up to 9
                // to I.
                string[] arrLetrasControl = { "J", "A", "B", "C", "D", "E", "F", "G", "H", "I" };

                // Reformats the parsed number with leading zeros so exactly seven digits are
                // walked.
                string digitos = idPoblacion.ToString("0000000");

                int sumaPares = 0;

                int sumaImpares = 0;

                int suma = 0;

                for (int d = 0; d < digitos.Length; d++)
                {
                    int digito;
                    int.TryParse(digitos[d].ToString(), out digito);
                    // Si la posición es par
                    if ((d + 1) % 2 == 0)
                    {
                        sumaPares += (digito);
                    }
                    else
                    {
                        // Digits in odd positions are doubled and their decimal digits added, so 8
                        // becomes 16 and counts as 7.
                        digito *= 2;
                        sumaImpares += SumaDigitos(digito);
                    }
                }

                // Example: for "A58818501" the odd-position digits 5, 8, 8, 0 give 1 + 7 + 7 + 0 =
                // 15, the even ones 8 + 1 + 5 = 14, sum 29, control 10 - 9 = 1, which matches the
                // final "1".
                suma += (sumaPares + sumaImpares);

                // Obtenemos el ultimo dígito el número
                var ultimoDigito = suma % 10;

                // Si ultimoDigito es distinto de 0, restamos 10 y obtenemos el dígito de control.
                if (ultimoDigito != 0)
                {
                    ultimoDigito = 10 - ultimoDigito;
                }

                // A, B, E and H need a numeric control, K, P, Q and S need the letter from the
                // table, and any other first character, including a digit, accepts either form.
                switch (primeraLetra)
                {
                    case "A":
                    case "B":
                    case "E":
                    case "H":
                        isValid = (ultimoCaracter == ultimoDigito.ToString());
                        break;
                    case "K":
                    case "P":
                    case "Q":
                    case "S":
                        isValid = (ultimoCaracter == arrLetrasControl[ultimoDigito]);
                        break;
                    default:
                        isValid = (ultimoCaracter == ultimoDigito.ToString() || ultimoCaracter == arrLetrasControl[ultimoDigito]);
                        break;
                }
            }
            return isValid;
        }

        /// <summary>
        /// Adds the decimal digits of a value, e.g. 16 gives 1 + 6 = 7; a minus sign fails to parse
        /// and counts as 0.
        /// </summary>
        private int SumaDigitos(int digitos)
        {
            string numDigitos = digitos.ToString();
            int suma = 0;
            for (int i = 0; i < numDigitos.Length; i++)
            {
                int digito;
                int.TryParse(numDigitos[i].ToString(), out digito);
                suma = suma + digito;
            }
            return suma;
        }
        public bool ValidateNie(string nie)
        {
            // Null or empty input returns true. Only X, Y, Z, K, L or M are accepted as the first
            // letter, followed by seven digits and a control letter; the prefix can add a leading
            // digit before the mod-23 letter lookup.
            if (!string.IsNullOrEmpty(nie))
            {
                nie = DeleteInvalidChars(nie);
                if (nie.Length != 9 && nie.Length != 11) return false;

                // The pattern is anchored only at the end, while the prefix and number are read
                // from the start of the string.
                if (!Regex.IsMatch(nie, @"[K-MX-Z]\d{7}[TRWAGMYFPDXBNJZSQVHLCKET]$")) return false;

                string primeraLetra = nie.FirstOrDefault().ToString();


                int numero;

                int.TryParse(nie.Substring(1, 7), out numero);

                string ultimoCaracter = nie.LastOrDefault().ToString();

                // Y counts as a leading 1 and Z as a leading 2, while X, K, L and M add nothing:
                // Y1234567 becomes 11234567, remainder 10, letter X, so "Y1234567X" is valid.
                switch (primeraLetra)
                {
                    case "Y":
                        numero += 10000000;
                        break;
                    case "Z":
                        numero += 20000000;
                        break;
                    case "X":
                        numero += 0;
                        break;
                }

                if (ultimoCaracter != GetLetter(numero)) return false;
            }
            return true;
        }

        /// <summary>
        /// Eliminación de caracteres inválidos
        /// </summary>
        /// <param name="numero">Número/palabra</param>
        /// <returns>Cadena sin caracteres inválidos</returns>
        private string DeleteInvalidChars(string numero)
        {
            // \w keeps letters, digits and underscores, so spaces, dots and hyphens are removed
            // before the length checks; callers check for null first.
            Regex regex = new Regex(@"[^\w]");
            return regex.Replace(numero, string.Empty).ToUpper();
        }

        /// <summary>
        /// Cadena de carácteres para calcular letra final NIF/NIE
        /// </summary>
        private const string CORRESPONDENCIA = "TRWAGMYFPDXBNJZSQVHLCKET";
        /// <summary>
        /// Métodos para calcular letra final NIF/NIE
        /// </summary>
        /// <param name="numero">Número/palabra</param>
        private string GetLetter(int numero)
        {
            // A non-negative number maps to an index from 0 to 22 in the table; a number that
            // failed to parse is 0 and maps to T.
            int inicio = numero % 23;
            return CORRESPONDENCIA[inicio].ToString();
        }

        /// <summary>
        /// Finds an enum member by its Description text, or by its name when it has no Description
        /// attribute; comparison is exact and case-sensitive. For MimeTypesEnum, "image/png"
        /// returns png but "png" finds nothing, since png has a description. A non-enum T throws
        /// InvalidOperationException and no match throws ArgumentException.
        /// </summary>
        public T GetValueFromDescription<T>(string description)
        {
            Type type = typeof(T);
            if (!type.IsEnum) throw new InvalidOperationException();

            foreach (var field in type.GetFields())
            {
                DescriptionAttribute attribute = Attribute.GetCustomAttribute(field,
                    typeof(DescriptionAttribute)) as DescriptionAttribute;
                if (attribute != null)
                {
                    if (attribute.Description == description)
                        return (T)field.GetValue(null);
                }
                else
                {
                    if (field.Name == description)
                        return (T)field.GetValue(null);
                }
            }

            throw new ArgumentException("Not found.", "description");
        }

        /// <summary>
        /// Returns the Description text of an enum value, falling back to ToString when the member
        /// has none or when the value matches no single named member (an undefined number or a
        /// flags combination). Null gives null.
        /// </summary>
        public string GetDescription(Enum e)
        {
            if (e != null)
            {
                var information = e.GetType().GetMember(e.ToString());
                if (information != null && information.Length > 0)
                {
                    var attributes = information[0].GetCustomAttributes(typeof(DescriptionAttribute), false);
                    if (attributes != null && attributes.Length > 0)
                    {
                        return ((DescriptionAttribute)attributes[0]).Description;
                    }
                }
            }
            return e?.ToString();
        }

        /// <summary>
        /// Te permite enviar  mails desde el WSCloud
        /// </summary>
        /// <param name="body">Cuerpo del mensaje</param>
        /// <param name="subject">Asunto</param>
        /// <param name="from">Email origen</param>
        /// <param name="to">Email  destino</param>
        public async Task<bool> EnvioEmail(string body, string subject, string from, IEnumerable<string> to, string token, IEnumerable<byte[]> attachments = null)
        {
            // Builds a MailMessage, serializes it into a JSON object under "mailItem" with
            // "origen" set to 1, and posts it with the token to the mail service URL through
            // IBaseWebService; the result is whatever that service returns. An empty recipient
            // list or sender returns false without calling the service.
            try
            {
                var baseName = "Documento_";
                var nDocument = 1;

                if (to == null || !to.Any()) return false;
                if (string.IsNullOrEmpty(from)) return false;
                try
                {

                    MailMessage mail = new MailMessage();

                    foreach (var email in to)
                    {
                        mail.To.Add(email);
                    }
                    mail.From = new MailAddress(from);
                    mail.Body = body;
                    mail.Subject = subject;
                    if (attachments != null && attachments.Count() > 0)
                    {
                        foreach (var attachment in attachments)
                        {
                            // Attachments are named Documento_1, Documento_2 and so on in list
                            // order, with no extension.
                            mail.Attachments.Add(new System.Net.Mail.Attachment(new MemoryStream(attachment), $"{baseName}{nDocument.ToString()}"));
                            nDocument++;
                        }
                    }

                    JObject parametros = new JObject();
                    parametros.Add("mailItem", JToken.FromObject(mail));
                    parametros.Add("origen", JToken.FromObject(1));

                    return await Locator.Instance.Resolve<IBaseWebService>().EnvioEmail(Rendara.XamarinServiciosWebExtension.UrlServices.URI_SERVICIO_MAIL, token, parametros);
                }
                catch (Exception ex)
                {
                    // A malformed address makes MailAddress or To.Add throw; the error is logged
                    // and false is returned.
                    LogManager.WriteLog(LevelLog.ERROR, typeof(XamarinServiciosWebExtension.BaseWebService).ToString(), "EnvioEmail", ex.Message);
                    return false;
                }
            }
            catch (Exception ex)
            {
                LogManager.WriteLog(LevelLog.ERROR, typeof(XamarinServiciosWebExtension.BaseWebService).ToString(), "EnvioEmail", ex.Message);
                return false;
            }
        }

        #region convert

        /// <summary>
        /// Decodes Base64; null or malformed text gives null.
        /// </summary>
        public byte[] ConvertFromStringToArrayByte(string cadena)
        {
            byte[] result = null;
            try
            {
                result = Convert.FromBase64String(cadena);
            }
            catch (Exception)
            {
            }
            return result;
        }

        /// <summary>
        /// A null array makes the constructor throw, which gives null.
        /// </summary>
        public Stream ConvertFromArrayByteToStream(byte[] arrayByte)
        {
            Stream stream = null;
            try
            {
                stream = new MemoryStream(arrayByte);
            }
            catch (Exception)
            {
            }
            return stream;
        }

        /// <summary>
        /// Copies from the stream's current position to its end; a null or unreadable stream gives
        /// null.
        /// </summary>
        public ImageSource ConvertFromStreamToImageSource(Stream stream)
        {
            ImageSource imgAux = null;
            try
            {
                // The stream is read once, and the factory returns a new stream over its bytes each
                // time the image is loaded.
                var memoria = new MemoryStream();
                stream.CopyTo(memoria);
                imgAux = ImageSource.FromStream(() => new MemoryStream(memoria.ToArray()));
            }
            catch (Exception)
            {
            }
            return imgAux;
        }

        /// <summary>
        /// Base64 text to image; a failure at one step leaves null, which makes the next step fail
        /// too, so the result is null.
        /// </summary>
        public ImageSource ConvertFromStringToImageSource(string cadena)
        {
            byte[] array = null;
            Stream stream = null;
            ImageSource imgAux = null;
            try
            {
                array = ConvertFromStringToArrayByte(cadena);
                stream = ConvertFromArrayByteToStream(array);
                imgAux = ConvertFromStreamToImageSource(stream);
            }
            catch (Exception)
            {
            }
            return imgAux;
        }

        /// <summary>
        /// Returns null when decoding throws.
        /// </summary>
        public SKBitmap ConvertFromStreamToSKBitmap(Stream stream)
        {
            SKBitmap bitmap = null;
            try
            {
                bitmap = SKBitmap.Decode(new SKManagedStream(stream));
            }
            catch (Exception)
            {
            }
            return bitmap;
        }

        /// <summary>
        /// Decodes Base64 and delegates to the byte[] overload of the same name.
        /// </summary>
        public SKBitmap ConvertFromStringToSKBitmap(string cadena)
        {
            SKBitmap bitmap = null;
            try
            {
                byte[] arrayByte = ConvertFromStringToArrayByte(cadena);
                return ConvertFromStringToSKBitmap(arrayByte);
            }
            catch (Exception)
            {
            }
            return bitmap;
        }

        /// <summary>
        /// Any failure in wrapping or decoding gives null.
        /// </summary>
        public SKBitmap ConvertFromStringToSKBitmap(byte[] arrayByte)
        {
            SKBitmap bitmap = null;
            try
            {
                Stream stream = ConvertFromArrayByteToStream(arrayByte);
                bitmap = ConvertFromStreamToSKBitmap(stream);
            }
            catch (Exception)
            {
            }
            return bitmap;
        }

        #endregion

        #region QR

        /// <summary>
        /// Runs the synchronous QR generation on the thread pool so the caller is not blocked.
        /// </summary>
        public Task<byte[]> GetQRVentaAsync(string nombreSuscripcion, string identificadorFiPuntoVenta, long numVenta, DateTime fechaVenta, int idVentaSerie)
        {
            return Task.Run(() => GetQRVenta(nombreSuscripcion, identificadorFiPuntoVenta, numVenta, fechaVenta, idVentaSerie));
        }

        /// <summary>
        /// Returns null when a required field is missing or zero, or when QR generation fails.
        /// </summary>
        public byte[] GetQRVenta(string nombreSuscripcion, string identificadorFiPuntoVenta, long numVenta, DateTime fechaVenta, int idVentaSerie)
        {
            byte[] byteQR = null;

            string infoQR = GenerateQrText(nombreSuscripcion, identificadorFiPuntoVenta, numVenta, fechaVenta, idVentaSerie);

            if (!string.IsNullOrEmpty(infoQR))
            {
                byteQR = GenerateQr(infoQR);
            }

            return byteQR;
        }

        private byte[] GenerateQr(string qrText)
        {
            byte[] qrByte = null;
            try
            {
                var qrGenerator = new QRCodeGenerator();

                // ECC level L is the lowest QR error-correction level, which keeps the code
                // smallest for a given text.
                QRCodeData qrCodeData = qrGenerator.CreateQrCode(qrText, QRCodeGenerator.ECCLevel.L);
                PngByteQRCode qrCode = new PngByteQRCode(qrCodeData);
                // Each QR module is drawn 20 pixels wide in the PNG.
                qrByte = qrCode.GetGraphic(20);
                return qrByte;
            }
            catch (Exception)
            {

            }

            return qrByte;
        }
        /// <summary>
        /// Genera el texto del código QR de una venta
        /// </summary>
        private string GenerateQrText(string nombreSuscripcion, string identificadorFiPuntoVenta, long numVenta, DateTime fechaVenta, int idVentaSerie)
        {
            if (string.IsNullOrEmpty(nombreSuscripcion) || string.IsNullOrEmpty(identificadorFiPuntoVenta) || numVenta == 0 || idVentaSerie == 0) return null;
            // Each field is wrapped by the $TICKET$ marker: subscription, series id, sale number,
            // point-of-sale id and sale time in milliseconds. Example: "demo", 3, 42, "PV1" and
            // 1970-01-01 00:00:01 give
            // "$TICKET$demo$TICKET$3$TICKET$42$TICKET$PV1$TICKET$1000$TICKET$".
            return "$TICKET$" + nombreSuscripcion + $"$TICKET${idVentaSerie}" + $"$TICKET${numVenta}" + "$TICKET$" + identificadorFiPuntoVenta + $"$TICKET${DatetimeToCurrentTimeMillis(fechaVenta)}" + "$TICKET$";
        }


        #region Métodos privados
        /// <summary>
        /// Milliseconds since 1970-01-01 00:00; DateTime subtraction ignores Kind, so a local time
        /// is counted as it stands, and earlier dates give negative numbers.
        /// </summary>
        private long DatetimeToCurrentTimeMillis(DateTime value)
        {
            DateTime date = new DateTime(1970, 1, 1);
            try
            {
                TimeSpan span = value - date;
                return (long)span.TotalMilliseconds;
            }
            catch
            {
                return 0;
            }
        }
        #endregion

        #endregion

        /// <summary>
        /// Reads an application resource by key; a missing key gives null. Application.Current must
        /// be set, since nothing here is caught.
        /// </summary>
        public object GetResourceValue(string keyName)
        {
            Application.Current.Resources.TryGetValue(keyName, out object resourceValue);
            return resourceValue;
        }

        /// <summary>
        /// Uploads the bytes under modulo/submodulo/nombreImage, or modulo/nombreImage without a
        /// submodule, passing the subscription name lowercased, then reads the blob back; true only
        /// when the upload reports success and the read returns something. An unknown extension,
        /// empty file or any exception gives false.
        /// </summary>
        public async Task<bool> SendFileToAzure(string suscripcion, byte[] file, string nombreImage, string modulo, string submodulo = null)
        {
            try
            {
                var extension = Path.GetExtension(nombreImage);
                if (string.IsNullOrEmpty(extension)) return false;

                // The MIME type is taken from MimeTypesEnum by extension, so only the extensions
                // listed there can be uploaded.
                var format = GetFormat(extension);
                if (string.IsNullOrEmpty(format)) return false;

                if (file != null && file.Count() > 0)
                {
                    var fileStream = new MemoryStream(file);

                    string archivo = string.Empty;

                    if (!string.IsNullOrEmpty(submodulo))
                    {
                        archivo = $"{modulo}/{submodulo}/{nombreImage}";
                    }
                    else
                    {
                        archivo = $"{modulo}/{nombreImage}";
                    }

                    var resultAzure = await AzureStorage.AzureStorage.CargarBlob(AzureStorage.AzureStorage.StorageAccount.Default, suscripcion.ToLower(), archivo, fileStream, format);

                    if (resultAzure)
                    {
                        var resultAzureGet = await AzureStorage.AzureStorage.ObtenerBlob(AzureStorage.AzureStorage.StorageAccount.Default, suscripcion.ToLower(), archivo);
                        if (resultAzureGet == null) return false;

                        return true;
                    }
                }
                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }

        private string GetFormat(string extension)
        {
            // Drops the leading dot and matches the rest against MimeTypesEnum names,
            // case-sensitively: ".png" gives "image/png", ".PNG" gives an empty string.
            try
            {
                if (!string.IsNullOrEmpty(extension))
                {
                    extension = extension.Remove(0, 1);
                    var mimeType = Enum.GetValues(typeof(MimeTypesEnum)).OfType<MimeTypesEnum>().FirstOrDefault(o => o.ToString() == extension);
                    // FirstOrDefault yields bin when nothing matches, so the name is compared
                    // again; only a real match returns a MIME type, and anything else throws, is
                    // logged and falls through to the empty string.
                    if (mimeType.ToString() == extension) return GetDescription(mimeType);
                    throw new ArgumentException("Formato de extensión no reconocido");
                }
            }
            catch (Exception ex)
            {
                LogManager.WriteLogErr(typeof(UtilsService).ToString(), "GetFormat", ex);
            }

            return string.Empty;
        }
    }
}
