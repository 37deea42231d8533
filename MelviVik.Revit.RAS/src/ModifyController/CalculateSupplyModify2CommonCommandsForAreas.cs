using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using MelviVik.Revit.Extentions.Common.Controls.Modify2.Controllers;
using MelviVik.Revit.RAS.GlobalParameters;

namespace MelviVik.Revit.RAS.ModifyController
{
    /// <summary>
    /// The element browser's controller that computes each space's specified supply (or
    /// exhaust) airflow from the space's own airflows by its air balance, what enters a space
    /// leaves it: the specified supply airflow is the specified exhaust plus the specified return
    /// airflow; the specified exhaust airflow is the specified supply less the specified return
    /// airflow, not below zero. The computed column shows the result and is not edited; OK writes
    /// the edited values first and then the result, computed from the values as written.
    /// </summary>
    public class CalculateSupplyModify2CommonCommandsForAreas : Modify2CommonCommandsForAreas
    {
        public ParameterMappingData parameterMappingData;
        readonly bool supply;

        public CalculateSupplyModify2CommonCommandsForAreas(bool supply) : base(string.Empty)
        {
            this.supply = supply;
        }

        BuiltInParameter Computed => supply ? BuiltInParameter.ROOM_DESIGN_SUPPLY_AIRFLOW_PARAM : BuiltInParameter.ROOM_DESIGN_EXHAUST_AIRFLOW_PARAM;

        /// <summary>
        /// The space's specified supply or exhaust airflow by its air balance, in the host's units.
        /// </summary>
        public double Compute(Space space)
        {
            var returnAirflow = space.get_Parameter(BuiltInParameter.ROOM_DESIGN_RETURN_AIRFLOW_PARAM).AsDouble();
            return supply
                ? space.get_Parameter(BuiltInParameter.ROOM_DESIGN_EXHAUST_AIRFLOW_PARAM).AsDouble() + returnAirflow
                : Math.Max(0, space.get_Parameter(BuiltInParameter.ROOM_DESIGN_SUPPLY_AIRFLOW_PARAM).AsDouble() - returnAirflow);
        }

        /// <summary>
        /// The computed airflow as the host would show it once written: it is set in a
        /// sub-transaction that is rolled back.
        /// </summary>
        public override string GetValueString(Element element, Parameter parameter)
        {
            if (!IsComputed(element, parameter))
            {
                return base.GetValueString(element, parameter);
            }

            using (var subTransaction = new SubTransaction(element.Document))
            {
                subTransaction.Start();
                parameter.Set(Compute((Space)element));
                var text = parameter.AsValueString();
                subTransaction.RollBack();
                return text;
            }
        }

        public override bool IsEditable(Parameter parameter)
        {
            return base.IsEditable(parameter) && !IsComputed(parameter.Element, parameter);
        }

        public override void WriteValues(Element element, Dictionary<Parameter, string> editedValues)
        {
            base.WriteValues(element, editedValues);
            if (element is Space space)
            {
                space.get_Parameter(Computed).Set(Compute(space));
            }
        }

        bool IsComputed(Element element, Parameter parameter)
        {
            return element is Space && (parameter.Definition as InternalDefinition)?.BuiltInParameter == Computed;
        }
    }
}
