// Log.LogDelegate is written unqualified throughout the data-access code.
global using VelvoVex.Foundation.Logging;
