namespace Renlevel.Mobile.MauiCore.Enums
{
    /// <summary>
    /// Container for the menu and page enums; it holds no state.
    /// </summary>
    public class MenuEnums
    {
        public MenuEnums() { }

        /// <summary>
        /// Values are powers of two, so a menu may be in both places at once: Drawer | MainView
        /// gives 3.
        /// </summary>
        [Flags]
        public enum MenuTypeEnum
        {
            Drawer = 1,
            MainView = 2,
        }

        /// <summary>
        /// Empty is pinned to -1, so Login is 0 and each later page is one more than the previous
        /// one. Inserting or reordering entries shifts every number after that point.
        /// </summary>
        public enum PageEnum
        {
            // Para cuando no hay ninguna pantalla (oculto)
            Empty = -1,
            // Login
            Login,
            // Inicio
            Home,
            // Cerrar session
            Logout,
            // Llamada a call-center
            CustomerServiceCall,
            // Carné
            Idcard,
            // Información de poliza
            Policy,
            // Buscar proveedor
            FindProvider,
            // Mi agente
            Agent,
            // Comprobativos de pago
            Invoices,
            // Reclamaciones
            Claim,
            // Pagar poliza
            PayMyPolicy,
            /// <summary>
            /// Numbered one after PayMyPolicy.
            /// </summary>
            MessageCenter,
            // Documentos
            Documents,
            // Contactos
            Contacts,
            // Lenguaje
            Language,
            // Settings
            Settings,
            // Links
            Links,
            /// <summary>
            /// Numbered one after Links.
            /// </summary>
            PatientResp,
            // Servicios médicos
            Services,
            // Telemedina
            Telemedicine,
            // Farmacia
            Pharmacy,
            // Contacto del proveedor
            Provider
        }
    }
}
