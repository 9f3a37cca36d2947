/*
 * Session tests that run the real host through Programa, send typed commands and search its
 * printed output. Entrar is the login sequence: subscription, user and password typed into entries
 * 3, 5 and 7, then a tap on control 10. The tests check that a login reaches the home page and
 * remembers credentials across runs, that each empty or wrong field raises its own alert, that
 * logout asks for confirmation from both the menu and the home page, and that each module opens
 * from both places. One Programa keeps its server and database across Correr calls, so later runs
 * see what earlier runs stored.
 */
using Xunit;

namespace BravoVia.Tests
{
    /// <summary>
    /// Jobs 1 to 3: log in, log out, open each module; through the program as start.sh runs it.
    /// </summary>
    public class SesionTests
    {
        public static readonly string[] Entrar = { "type 3 bodega", "type 5 ana", "type 7 1234", "tap 10" };

        [Fact]
        public void Login_EntraRegistraElDispositivoYRecuerdaLaContrasenaSoloSiSePide()
        {
            using var programa = new Programa();
            // After the login, tap 4 on the home page opens the configuration module.
            var primera = programa.Correr(Entrar[0], Entrar[1], Entrar[2], Entrar[3], "tap 4");
            Assert.Contains("=== CONFIGURACIÓN - 1 ===", primera);

            // Credentials are offered again on the next start; the password only when remembered.
            var segunda = programa.Correr("type 7 1234", "toggle 9", "tap 10");
            // The user from the first run is filled in, but the password is not, because it was
            // not remembered; this run turns switch 9 on before logging in.
            Assert.Contains("[5] Entry: \"ana\"\n[6] Label: Contraseña\n[7] Entry (password): \"\"", segunda);
            // A run with no commands shows only the login page as the second run left it: password
            // masked as four characters, switch on.
            var tercera = programa.Correr();
            Assert.Contains("[3] Entry: \"bodega\"", tercera);
            Assert.Contains("[7] Entry (password): \"****\"", tercera);
            Assert.Contains("[9] Switch: on", tercera);
        }

        [Fact]
        public void Login_AvisaDeCadaCampoVacioDeCredencialesIncorrectasYDelUsuarioSinPersona()
        {
            using var programa = new Programa();
            var salida = programa.Correr("tap 10", "ok", "type 3 bodega", "tap 10", "ok", "type 5 ana", "tap 10", "ok",
                "type 7 mala", "tap 10", "ok", "type 3 otra", "type 7 1234", "tap 10", "ok", "type 3 bodega", "type 5 luis", "type 7 abcd", "tap 10");
            Assert.Contains("! Alert: Indique la suscripción.", salida);
            Assert.Contains("! Alert: Indique el usuario.", salida);
            Assert.Contains("! Alert: Indique la contraseña.", salida);
            // Split gives one more piece than there are matches, so 2 counts the wrong password
            // "mala" and the unknown subscription "otra".
            Assert.Equal(2, salida.Split("! Alert: Usuario o contraseña incorrectos.").Length - 1);
            // luis has no linked person: warned, and he stays on the login page.
            Assert.Contains("! Alert: El usuario no tiene ninguna persona asociada.", salida);
            Assert.DoesNotContain("=== BravoVia ===", salida);
        }

        [Fact]
        public void Logout_DesdeElMenuYDesdeLaPortadaPideConfirmacion()
        {
            using var programa = new Programa();
            var salida = programa.Correr(Entrar[0], Entrar[1], Entrar[2], Entrar[3], "tap 5", "cancel", "tap 5", "ok",
                "type 7 1234", "tap 10", "menu", "tap 7", "ok");
            // Piece 0 is the output before the first command, and piece k is the echo of command k
            // followed by the screen it produced: 6 is after "cancel", 7 after the second "tap 5",
            // 8 after "ok", and 13 after confirming from menu item 7.
            var pasos = salida.Split("> ");
            Assert.Contains("=== BravoVia === (menu)", pasos[6]);
            Assert.Contains("! Alert: Cerrar sesión - ¿Desea cerrar la sesión?", pasos[7]);
            Assert.Contains("=== LoginView ===", pasos[8]);
            Assert.Contains("=== LoginView ===", pasos[13]);
        }

        [Fact]
        public void Modulos_SeAbrenDesdeLaPortadaYDesdeElMenu()
        {
            using var programa = new Programa();
            var salida = programa.Correr(Entrar[0], Entrar[1], Entrar[2], Entrar[3], "tap 1", "back", "tap 2", "back", "tap 3", "back", "tap 4",
                "menu", "tap 3", "menu", "tap 4", "menu", "tap 5", "menu", "tap 6");
            var pasos = salida.Split("> ");
            string[] portada = { "Registro de operaciones", "Buscador de envases", "Navegación por la bodega", "CONFIGURACIÓN - 1" };
            // Home buttons 1 to 4 and menu items 3 to 6 open the same modules. For example, i = 2
            // checks piece 9 ("tap 3") and piece 17 ("tap 5"), and both must show "Navegación por
            // la bodega".
            for (int i = 0; i < 4; i++)
            {
                Assert.StartsWith($"tap {i + 1}\n=== {portada[i]} ===", pasos[5 + 2 * i]);
                Assert.StartsWith($"tap {i + 3}\n=== {portada[i]} ===", pasos[13 + 2 * i]);
            }
        }
    }
}
