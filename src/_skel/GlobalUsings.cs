global using static ixtador.Enums;
