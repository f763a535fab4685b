// Stand-in for the Hl7.Fhir packages, which are not to be fetched: only the members that the parts
// call, with the FHIR R4 resource type names.

using System;
using System.Collections.Generic;
using System.Reflection;

namespace Hl7.Fhir.Model
{
    public static class ModelInfo
    {
        /// <summary>
        /// The names of the FHIR R4 resource types.
        /// </summary>
        public static readonly List<string> SupportedResources = new(
            @"Account ActivityDefinition AdverseEvent AllergyIntolerance Appointment
             AppointmentResponse AuditEvent Basic Binary BiologicallyDerivedProduct BodyStructure
             Bundle CapabilityStatement CarePlan CareTeam CatalogEntry ChargeItem
             ChargeItemDefinition Claim ClaimResponse ClinicalImpression CodeSystem Communication
             CommunicationRequest CompartmentDefinition Composition ConceptMap Condition Consent
             Contract Coverage CoverageEligibilityRequest CoverageEligibilityResponse DetectedIssue
             Device DeviceDefinition DeviceMetric DeviceRequest DeviceUseStatement DiagnosticReport
             DocumentManifest DocumentReference EffectEvidenceSynthesis Encounter Endpoint
             EnrollmentRequest EnrollmentResponse EpisodeOfCare EventDefinition Evidence
             EvidenceVariable ExampleScenario ExplanationOfBenefit FamilyMemberHistory Flag Goal
             GraphDefinition Group GuidanceResponse HealthcareService ImagingStudy Immunization
             ImmunizationEvaluation ImmunizationRecommendation ImplementationGuide InsurancePlan
             Invoice Library Linkage List Location Measure MeasureReport Media Medication
             MedicationAdministration MedicationDispense MedicationKnowledge MedicationRequest
             MedicationStatement MedicinalProduct MedicinalProductAuthorization
             MedicinalProductContraindication MedicinalProductIndication MedicinalProductIngredient
             MedicinalProductInteraction MedicinalProductManufactured MedicinalProductPackaged
             MedicinalProductPharmaceutical MedicinalProductUndesirableEffect MessageDefinition
             MessageHeader MolecularSequence NamingSystem NutritionOrder Observation
             ObservationDefinition OperationDefinition OperationOutcome Organization
             OrganizationAffiliation Parameters Patient PaymentNotice PaymentReconciliation Person
             PlanDefinition Practitioner PractitionerRole Procedure Provenance Questionnaire
             QuestionnaireResponse RelatedPerson RequestGroup ResearchDefinition
             ResearchElementDefinition ResearchStudy ResearchSubject RiskAssessment
             RiskEvidenceSynthesis Schedule SearchParameter ServiceRequest Slot Specimen
             SpecimenDefinition StructureDefinition StructureMap Subscription Substance
             SubstanceNucleicAcid SubstancePolymer SubstanceProtein SubstanceReferenceInformation
             SubstanceSourceMaterial SubstanceSpecification SupplyDelivery SupplyRequest Task
             TerminologyCapabilities TestReport TestScript ValueSet VerificationResult
             VisionPrescription"
            .Split((char[])null, StringSplitOptions.RemoveEmptyEntries));
    }

    public enum ResourceType
    {
        Encounter,
        Patient,
    }
}

namespace Hl7.Fhir.Utility
{
    /// <summary>
    /// The literal that stands for an enum member in FHIR.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class EnumLiteralAttribute : Attribute
    {
        public EnumLiteralAttribute(string literal) => Literal = literal;

        public string Literal { get; }
    }

    public static class EnumUtility
    {
        public static string GetLiteral(Enum value) =>
            value.GetType().GetField(value.ToString())?.GetCustomAttribute<EnumLiteralAttribute>()?.Literal;
    }
}
