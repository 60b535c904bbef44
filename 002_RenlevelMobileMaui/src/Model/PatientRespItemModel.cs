/*
 * Holds one responsibility line, with its maximum and deductible amounts and a localizable type
 * label.
 */
using Renlevel.Mobile.Model.Model.App;
using System;

namespace Renlevel.Mobile.Maui.Model
{
    public class PatientRespItemModel
    {
        public Decimal Maximum { get; set; }

        public Decimal Deductible { get; set; }

        public StringLocalizable Type { get; set; }
    }
}
