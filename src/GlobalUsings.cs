global using static ixtador.Enums;
global using PetState = ixtador.Pet.PetState;
